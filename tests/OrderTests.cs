/*
 * Plays the game up to placing an order. A clean typed name reaches the store analytics event and
 * the order page, while a refused name that was heard only shows an error.
 */
using System.Linq;
using Xunit;

public class OrderTests : GameTest
{
    [Fact]
    public void AnOrderForACleanNameOpensTheStoreWithTheRecipe()
    {
        // Five steps end on confirming the name, so the order is placed from the designer.
        Play(Lines(KnownPlayer, Create("Ziggy").Take(5).ToArray(), new[] { "press PlaceOrderButtonClicked" }));
        // Searching only from the store event onward keeps earlier log lines from matching.
        string order = Log.Substring(Log.IndexOf("Analytics: StoreOpened"));
        Assert.Contains("\"Name\":\"Ziggy\"", order);
        Assert.Contains("OpenURL http://localhost:8765/order", order);
    }

    [Fact]
    public void AnOrderForAHeardCreatureWhoseNameIsRefusedShowsTheErrorAndOpensNothing()
    {
        using (new ChirpTests()) Hear(ChirpZLib.CompressBytes(new ChirpWriter().GetBytes(ChirpTests.Sent("Stinkyface"))));

        var shown = Play(Lines(KnownPlayer, new[] { "press ChirpButtonClicked", "press PlaceOrderButtonClicked" })).Last();
        Assert.Contains("Cannot Use Creature Name", shown);
        Assert.DoesNotContain("OpenURL", Log);
    }
}
