/*
 * Exercises CommandRunner against live objects. One test checks that a TestCommandRunner's listed
 * commands deactivate a target by the next frame. Another checks that a find-then-SetActive chain
 * still hides its target when one command has a parameter that can't be read as a bool. A third
 * checks that a float written with a dot parses under a German culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class CommandTests : IDisposable
{
    public CommandTests() { EngineHost.Reset(); new GameObject("CommandRunner").AddComponent<CommandRunner>(); }
    public void Dispose() { EngineHost.Reset(); }

    [Fact]
    public void TheListedCommandsRunAgainstTheLiveObjects()
    {
        var target = new GameObject("CommandTarget");
        new GameObject("Tests").AddComponent<TestCommandRunner>();
        EngineHost.Frame();
        Assert.False(target.activeSelf);
    }

    [Fact]
    public void ACommandWithABadParameterIsLoggedAndTheRestStillRun()
    {
        var target = new GameObject("CommandTarget");
        // Builds a GameObject method command. With no instance id the call is static; otherwise it
        // runs on the object returned by the command whose ID matches.
        Command Call(string id, string method, string instance, ParameterItem parameter) => new Command
        {
            ID = id, AssemblyName = "Game", NameSpace = "UnityEngine", Class = "GameObject", Method = method, IsMethod = true,
            IsStatic = instance == null, UseInstanceFromCommandIDReturnValue = instance, Parameters = new List<ParameterItem> { parameter },
        };
        var commands = new Commands { CommandsList = new List<Command>
        {
            Call("target", "Find", null, new ParameterItem { TypeName = "string", Value = "CommandTarget" }),
            Call("bad", "SetActive", "target", new ParameterItem { TypeName = "string", Value = "no" }),
            Call("hide", "SetActive", "target", new ParameterItem { TypeName = "bool", ValueObj = false }),
        } };
        CommandRunner.Instance.Run(commands);
        Assert.False(target.activeSelf);
    }

    [Fact]
    public void AFloatParameterReadsTheSameInACommaLocale()
    {
        var root = new Command
        {
            ID = "root", NameSpace = "System", Class = "MathF", Method = "Sqrt", IsMethod = true, IsStatic = true,
            Parameters = new List<ParameterItem> { new ParameterItem { TypeName = "float", Value = "2.25" } },
        };
        var culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma as the decimal separator, so a culture-dependent parse would not read
        // "2.25" as 2.25. The square root of 2.25 is 1.5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { CommandRunner.Instance.Run(new Commands { CommandsList = new List<Command> { root } }); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(1.5f, root.ReturnValue);
    }
}
