using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Each test plays the game through the host example, as a user does: every start is a new
/// process in the test's own home folder, fed typed lines, and each shown scene comes back.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Home = Directory.CreateTempSubdirectory("game").FullName;

    /// <summary>What the last start logged, as the engine logs to standard error.</summary>
    protected string Log = "";

    /// <summary>Starts the game, types the lines and quits; gives the scene shown at the start and after each line.</summary>
    protected string[] Play(params string[] lines) { return PlayIn("C.UTF-8", lines); }

    /// <summary>As Play, on a machine whose locale is the one given.</summary>
    protected string[] PlayIn(string locale, params string[] lines)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
        };
        start.Environment["GAME_HOME"] = Home;
        start.Environment["LANG"] = locale;
        using var game = Process.Start(start);
        var log = new StringBuilder();
        game.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
        game.BeginErrorReadLine();
        foreach (var line in lines) game.StandardInput.WriteLine(line);
        game.StandardInput.Close();
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        Log = log.ToString();
        return output.Split("scene: ", StringSplitOptions.RemoveEmptyEntries).Select(s => "scene: " + s.TrimEnd()).ToArray();
    }

    /// <summary>The lines that take a new player past the terms and the name to the start scene.</summary>
    protected static readonly string[] KnownPlayer = { "press AcceptButtonclicked", "type NameField Bob", "press SaveButtonClicked" };

    /// <summary>From the start scene or the list: a new creature, named in the designer, then the list of creations.</summary>
    protected static string[] Create(string name, string from = "press NewSkylanderButtonClicked")
    {
        return new[] { from, "wait 3", "press CreateMySkylanderClicked", "type editNameText " + name, "press EditNameOKButtonClick", "press GoBackToMyCreationsList" };
    }

    /// <summary>Leaves a sound where the device stand-in's microphone hears it.</summary>
    protected void Hear(byte[] sound)
    {
        Directory.CreateDirectory(Path.Combine(Home, "chirp"));
        File.WriteAllBytes(Path.Combine(Home, "chirp", "heard.bin"), sound);
    }

    /// <summary>The first steps of making a creature, which leave it in the designer.</summary>
    protected static string[] Started => Create("Ziggy").Take(3).ToArray();

    protected static string[] Lines(params string[][] parts) { return parts.SelectMany(p => p).ToArray(); }

    public void Dispose() { Directory.Delete(Home, true); }
}
