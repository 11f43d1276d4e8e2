// The host example: starts the game as the player would, then takes one line at a time from
// standard input (see Driver) until the game quits or the input ends, which quits it. The local
// content filter stand-in runs beside it, at the address that Config/Services names.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        using var filter = ContentFilterServer.StartFromSettings(Path.Combine(AppContext.BaseDirectory, "FilterWords.txt"));
        Driver.Start();
        Console.WriteLine(Driver.Show());
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            if (line.Trim().Length > 0) Console.WriteLine(Driver.Do(line));
        if (!EngineHost.QuitRequested) Application.Quit();
    }
}
