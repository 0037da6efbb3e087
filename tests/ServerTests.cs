/*
 * Runs the whole game against a Server object passed in as a proxy. Each case gets a fresh data
 * folder and a scripted list of waits, taps, keys and typing, then checks the printed output and
 * the saved preferences. The cases cover the start-up ad setting, the game's own banner and its
 * cache, and the leaderboard's ranking, name changes and best score. The using declaration
 * disposes each server when its test ends.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The network jobs against the stand-in server, through the proxy setting.
public class ServerTests
{
    /// <summary>
    /// These preferences make the game start as if run before, with the guide done and ID_ADS at 1.
    /// </summary>
    static Dictionary<string, string> Later()
    {
        return new Dictionary<string, string> { ["isFirst"] = "1", ["GuideDone"] = "1", ["ID_ADS"] = "1" };
    }

    [Theory]
    [InlineData(1, "ad: AdMob interstitial closed", 2)]
    [InlineData(2, "text text \"AD\"", 3)]
    public void StartUp_ShowsTheServersAdSetting_ThenTheBoard(int ads, string shown, int shows)
    {
        using var server = new Server(ads);
        var data = Game.NewData(Later());
        // Settings shows the next interstitial; none comes unasked.
        var output = Game.Play(data, "wait 1; wait 2; wait 3; tap 40 760; wait 3; key Escape", server.proxy);
        Assert.Contains(shown, output);
        // Only the interstitials of the network chosen by the server's ad setting are counted.
        Assert.Equal(shows, Regex.Matches(output, ads == 1 ? "ad: AdMob interstitial shown" : "ad: AdBuddiz interstitial shown").Count);
        Assert.Contains("tap button 8 leaderboard", Game.Last(output));
        // The server's setting is saved, so for 2 it replaces the 1 from Later.
        Assert.Equal(ads.ToString(), Game.Prefs(data)["ID_ADS"]);
    }

    [Fact]
    public void OwnAd_BannerIsCachedAndOpensTheLink_CloseAndEscapeCloseIt()
    {
        using var server = new Server(0);
        var data = Game.NewData(Later());
        var output = Game.Play(data, "wait 0.2; tap 240 400", server.proxy);
        Assert.Contains("tap banner at 240,400", output);
        Assert.Contains("open url: http://games.example/manager/ad", output);
        Assert.Contains("tap button 8 leaderboard", Game.Last(output));
        // The banner image is saved under cacheAvatar in the data folder.
        Assert.True(File.Exists(Path.Combine(data, "cacheAvatar", "placeholder.jpg")));

        // A second run on the same folder finds the cached banner. The next assert looks for the
        // line that reports it.
        var escape = Game.Play(data, "wait 0.2; key Escape; wait 0.1", server.proxy);
        Assert.Contains("Đã tồn tại banner trong máy", escape);
        Assert.Contains("tap button 8 leaderboard", Game.Last(escape));
        Assert.Contains("tap button 8 leaderboard", Game.Last(Game.Play(data, "wait 0.2; tap 440 740", server.proxy)));
    }

    [Fact]
    public void Leaderboard_RanksDevices_ChangesName_TakesHigherBest()
    {
        using var server = new Server(1);
        var ann = Game.NewData(new Dictionary<string, string> { ["GuideDone"] = "1", ["BEST_SCORE"] = "100", ["NameOfMe"] = "Ann" });
        // Ann is the only entry so far, so she ranks first.
        Assert.Contains("text my rank \"1\"", Game.Last(Game.Play(ann, "tap 440 760; wait 0.1", server.proxy)));

        var bob = Game.NewData(new Dictionary<string, string> { ["GuideDone"] = "1", ["BEST_SCORE"] = "50" });
        var output = Game.Play(bob, "tap 440 760; wait 0.1; tap 430 160; type   Bob  ; tap 240 300; wait 0.1; tap 430 160; type ; tap 240 300; wait 0.1", server.proxy);
        // Each screen dump starts with this header, so screens[0] is whatever was printed before
        // the first dump.
        var screens = output.Split("screen 480x800");
        Assert.Contains("text rank \"1st\" at 60,615", screens[3]);
        Assert.Contains("text name \"Ann\" at 180,615", screens[3]);
        Assert.Contains("text score \"100\" at 400,615", screens[3]);
        Assert.Contains("text name \"Guest\" at 180,575", screens[3]);
        Assert.Contains("text my rank \"2\"", screens[3]);
        Assert.Contains("input \"Guest\"", screens[4]);
        // The name was typed with spaces around it, but it is shown trimmed.
        Assert.Contains("text my name \"Bob\"", screens[7]);
        Assert.Contains("text name \"Bob\" at 180,575", screens[7]);
        // After an empty name is entered, the name shown is "guest".
        Assert.Contains("text my name \"guest\"", screens[11]);

        // This replaces Bob's preferences with a lower best of 10.
        File.WriteAllText(Path.Combine(bob, "PlayerPrefs.json"), "{\"GuideDone\":\"1\",\"isFirst\":\"0\",\"BEST_SCORE\":\"10\"}");
        Game.Play(bob, "tap 440 760; wait 0.1", server.proxy);
        // After the leaderboard is opened, the saved best is 50 again, the higher score held for
        // this device.
        Assert.Equal("50", Game.Prefs(bob)["BEST_SCORE"]);
    }
}
