using System;

/// <summary>
/// The host's part: loads the Main scene, reads one command a line (typed or piped) and prints the screen after each.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        ExampleHost.Boot();
        Console.Write(ExampleHost.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase)) break;
            Console.WriteLine("> " + line.Trim());
            Console.Write(ExampleHost.Run(line));
        }
        return 0;
    }
}
