using System;

/// <summary>
/// The host's part: loads the Main scene, reads one command a line and prints the screen.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
