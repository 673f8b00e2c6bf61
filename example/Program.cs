using System;
using UnityEngine;

/// <summary>
/// The host's part: loads the Main scene, reads one command a line (typed or piped) and prints the screen after each.
/// When the game quits the app (Application.Quit), the example ends there.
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
            string screen = ExampleHost.Run(line);
            if (Host.QuitRequested)
            {
                Console.WriteLine("the app quit");
                break;
            }
            Console.Write(screen);
        }
        return 0;
    }
}
