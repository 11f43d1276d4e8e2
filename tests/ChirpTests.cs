/*
 * Packs a creature recipe with ChirpWriter, compresses it with ChirpZLib, unpacks it with
 * ChirpReader, and checks that the parts and name survive. It also checks that decompressing empty
 * input throws. The game-scene tests pass packed bytes or junk bytes to Hear and check where each
 * ends up: a good sound appears in My Creations, and a bad one leaves the chirp scene showing a
 * failure message.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChirpTests : IDisposable
{
    // A recipe's id takes in the device tag.
    public ChirpTests() { EngineHost.Reset(); new GameObject("Device").AddComponent<DeviceTagManager>(); }
    /// <summary>
    /// Both the constructor and Dispose reset the engine, so objects from one test never carry into
    /// the next. xUnit builds a new instance for each test.
    /// </summary>
    public void Dispose() { EngineHost.Reset(); }

    internal static CreatureRecipe Sent(string name = "Ziggy")
    {
        var recipe = new CreatureRecipe { Name = name };
        recipe.Class = (int)FightingClass.Archer;
        recipe.Element = (int)ElementClass.Fire;
        recipe.Head = 2;
        recipe.Torso = 1002;
        recipe.Legs = 3002;
        recipe.HeadGear = 14001;
        return recipe;
    }

    [Fact]
    public void APackedCreatureUnpacksWithItsPartsAndNameThroughZlib()
    {
        byte[] sound = ChirpZLib.CompressBytes(new ChirpWriter().GetBytes(Sent()));

        var received = new CreatureRecipe();
        Assert.True(new ChirpReader().ReadByteBuffer(ChirpZLib.DecompressBytes(sound), received));
        Assert.Equal("Ziggy", received.Name);
        Assert.Equal(new[] { (int)FightingClass.Archer, (int)ElementClass.Fire, 2, 1002, 3002, 14001 },
            new[] { received.Class, received.Element, received.Head, received.Torso, received.Legs, received.HeadGear });
    }

    [Fact]
    public void AnEmptySoundIsRefusedByTheUnpacking()
    {
        Assert.ThrowsAny<Exception>(() => ChirpZLib.DecompressBytes(new byte[0]));
    }
}

public class ChirpSceneTests : GameTest
{
    [Fact]
    public void ACreatureHeardByTheDeviceIsAddedToMyCreations()
    {
        byte[] sound;
        // ChirpTests is created here only for its setup and teardown. The device-tag object exists
        // while the recipe is written, and disposal at the end of the using statement resets the
        // engine again before Hear is called.
        using (new ChirpTests()) sound = ChirpZLib.CompressBytes(new ChirpWriter().GetBytes(ChirpTests.Sent()));
        Hear(sound);

        Assert.StartsWith("scene: CYOSScene", Play(Lines(KnownPlayer, new[] { "press ChirpButtonClicked" })).Last());
        Assert.Equal("scene: MyCreations\n  creatureNameText: Ziggy", Play("press MyCreationsButtonClicked")[1]);
    }

    [Fact]
    public void ASoundThatDoesNotUnpackShowsTheFailureAndKeepsListening()
    {
        // These five bytes are expected to be rejected by the unpacking step.
        Hear(new byte[] { 32, 56, 141, 0xFF, 0xFF });

        var shown = Play(Lines(KnownPlayer, new[] { "press ChirpButtonClicked" })).Last();
        Assert.StartsWith("scene: ChirpScene", shown);
        Assert.Contains("ReceivingText: The transfer failed. Please try again.", shown);
    }
}
