// The start: builds the scene, then reads the player's commands from standard input, one a line,
// and prints a status line after each; "quit" or the end of input quits the game.
// "--reset" adds a ResetPlayerPrefs object, which erases the saved data.
using System;
using System.Linq;
using UnityEngine;

Scene scene = Scene.Build(args.Contains("--reset"));
for (string line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
{
    if (line.Trim().Length > 0)
    {
        Console.WriteLine(scene.Run(line));
    }
}
Engine.Quit();
