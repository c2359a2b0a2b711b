using System;
using UnityEngine;

/// <summary>
/// The host: plays the engine's part for the game's scripts. It registers the scenes, loads the
/// menu, then reads commands from standard input, one a line, until quit or the end of input.
/// </summary>
public static class Host
{
    public static void Start()
    {
    }

    public static void Execute(string line)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        switch (w[0])
        {
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("Error: unknown command " + w[0]);
                break;
        }
    }

    public static void Main(string[] args)
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Execute(line);
    }
}
