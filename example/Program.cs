// Starts the game: builds its scene, then reads commands from standard input, one a line (see
// README.md), until the input ends or the game quits.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameHost host = new GameHost();
        host.Command("frames 1");
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            host.Command(line);
        }
        if (Application.hasQuit)
        {
            Console.WriteLine("The game quit.");
        }
    }
}
