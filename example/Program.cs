using System;
using UnityEngine;

/// <summary>
/// The example host: builds the scene, prints what a player sees, then runs each command read from
/// standard input and prints the screen again, until the input ends. An optional argument seeds
/// Random, so that a session plays the same way each time.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
            UnityEngine.Random.InitState(int.Parse(args[0]));
        Scene scene = Scene.Build();
        Console.WriteLine(scene.Screen());
        string command;
        while ((command = Console.ReadLine()) != null)
        {
            if (command.Trim() == string.Empty || command.StartsWith("#"))
                continue;
            Console.WriteLine("> " + command);
            scene.Run(command);
            Console.WriteLine(scene.Screen());
        }
    }
}
