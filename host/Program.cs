// The host example: starts the game as the player would, then takes one line at a time from
// standard input (see Driver) until the game quits or the input ends, which quits it.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Driver.Start();
        Console.WriteLine(Driver.Show());
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            if (line.Trim().Length > 0) Console.WriteLine(Driver.Do(line));
        if (!EngineHost.QuitRequested) Application.Quit();
    }
}
