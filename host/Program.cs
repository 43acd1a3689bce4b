// The start: does the Unity player's part. Builds the scene, runs its first frame, then takes one
// command a line from standard input until its end or until the game quits.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scene.Build();
        EngineLoop.RunFrame();
        Console.WriteLine(Commands.usage);
        string line;
        while (!EngineLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            Commands.Run(line);
        }
    }
}
