using System;
using UnityEngine;

/// <summary>
/// Plays the game from standard input, one command a line, and prints the screen after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var scene = new Scene();
        scene.Settle();
        Console.Write(scene.Screen());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;
            Console.WriteLine("> " + line.Trim());
            string refusal = scene.Do(line);
            if (refusal != null)
                Console.WriteLine(refusal);
            if (!Application.quitRequested)
                Console.Write(scene.Screen());
        }
    }
}
