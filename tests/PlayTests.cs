/*
 * Play tests that each seed a fresh data folder, often with a kept game made by Game.Saved, run
 * the game with a line of waits, taps, drags and keys, and check the printed screens, sounds and
 * adverts and the PlayerPrefs written back. Output is cut into screens with a lookahead split on
 * the "screen 480x800" header, so each piece keeps its header; after Skip(1) index 0 is the first
 * screen, without it index 0 is the text before that screen. No server is started, and the tests
 * expect network requests to fail.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The jobs as a player meets them through the start program, with no server to reach.
public class PlayTests
{
    // Row 0 lacks its last cell; the slots hold a single cell, a bar of three and an upright two.
    const string NearlyRow = "111111111.\n..........\n..........\n..........\n..........\n..........\n..........\n..........\n..........\n..........";

    static string Checkerboard()
    {
        // A cell is empty where row plus column is even, so no two empty cells touch side by side:
        // row 0 is ".3.3.3.3.3" and row 1 "3.3.3.3.3.".
        return string.Join("\n", Enumerable.Range(0, 10).Select(r => string.Concat(Enumerable.Range(0, 10).Select(c => (r + c) % 2 == 0 ? '.' : '3'))));
    }

    [Fact]
    public void StartUp_FirstLaunchShowsBoard_LaterLaunchUsesKeptAdSetting()
    {
        var data = Game.NewData();
        var first = Game.Play(data, "wait 0.1");
        Assert.Contains("tap button 8 leaderboard", Regex.Split(first, "(?=screen 480x800)")[1]);
        Assert.Contains("ad: AdMob banner shown at Bottom", first);
        Assert.Contains("analytics: screen Play Game", first);
        // The first run writes isFirst; the file is then rewritten so the second launch also has
        // GuideDone and ID_ADS set to 2.
        Assert.Equal("1", Game.Prefs(data)["isFirst"]);

        File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{\"isFirst\":\"1\",\"GuideDone\":\"1\",\"ID_ADS\":\"2\"}");
        var later = Game.Play(data, "wait 1; key X; wait 0.1");
        Assert.Contains("text countdown \"9\"", later);
        Assert.Contains("text text \"AD\"", later);
        Assert.Contains("ad: AdBuddiz interstitial shown", later);
        Assert.DoesNotContain("AdMob interstitial", later);
        Assert.DoesNotContain("AdBuddiz interstitial closed", later);
        Assert.Contains("tap button 8 leaderboard", Game.Last(later));

        // The own ad screen closes on the server's error.
        File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{\"isFirst\":\"1\",\"GuideDone\":\"1\",\"ID_ADS\":\"0\"}");
        Assert.Contains("tap button 8 leaderboard", Game.Last(Game.Play(data, "wait 0.1")));
    }

    [Fact]
    public void Play_DropsFillAndClearLines_RefusedDropReturns_NewPiecesAfterThird()
    {
        var data = Game.NewData(Game.Saved(NearlyRow, 5, "0;3;1;"));
        // Slot 0's piece fills the gap in row 0, the wait lets the row clear, the first drag of
        // the piece at 240,155 to 406,355 is refused and it goes back, the second places it at the
        // left of row 5, and the last drag places the third piece, after which three new pieces
        // appear.
        var output = Game.Play(data, "drag 80 155 453 590; wait 1.2; drag 240 155 406 355; drag 240 155 30 355; drag 400 155 30 261");
        var screens = Regex.Split(output, "(?=screen 480x800)").Skip(1).ToArray();
        Assert.Contains("text score \"26\"", screens[1]);
        Assert.Equal("..........", Game.Row(screens[2], 0));
        Assert.Contains("text score \"26\"", screens[3]);
        Assert.Contains("tap 3 at 240,155", screens[3]);
        Assert.Contains("text score \"29\"", screens[4]);
        Assert.Matches(@"^\d{3}\.{7}$", Game.Row(screens[4], 5));
        Assert.Contains("text score \"31\"", screens[5]);
        Assert.Equal(3, Regex.Matches(screens[5], @"tap \d+ at").Count);
        Assert.Contains("sound: pick", output);
        Assert.Contains("sound: clear", output);
    }

    [Fact]
    public void GameOver_WhenNoPieceFits_FlashesKeepsBestAndShowsPanel()
    {
        var data = Game.NewData(Game.Saved(Checkerboard(), 57, "3;1;6;"));
        var output = Game.Play(data, "wait 0.2; wait 0.2; wait 0.2; wait 3");
        // The flash marks ('#') must appear before the GAME OVER text.
        Assert.Contains("#", output.Substring(0, output.IndexOf("GAME OVER")));
        var panel = Game.Last(output);
        Assert.Contains("text title \"GAME OVER\"", panel);
        Assert.Contains("text score \"57\" at 240,550", panel);
        Assert.Contains("text best \"57\" at 240,480", panel);
        Assert.Contains("sound: game over", output);
        // No best score was kept, so the score of 57 becomes the best.
        Assert.Equal("57", Game.Prefs(data)["BEST_SCORE"]);

        // A single cell still fits.
        var fits = Game.Play(Game.NewData(Game.Saved(Checkerboard(), 57, "3;0;6;")), "wait 3");
        Assert.DoesNotContain("GAME OVER", fits);
    }

    [Fact]
    public void GameOverPanel_RateShareAndReplay()
    {
        var data = Game.NewData(Game.Saved(Checkerboard(), 57, "3;1;6;"));
        // The three taps press the panel's buttons; the asserts expect the store page, the share
        // intent and, after the wait, a new game with an empty board and three pieces.
        var output = Game.Play(data, "wait 3; tap 240 300; tap 360 300; tap 120 300; wait 1.5");
        Assert.Contains("open url: market://details?id=com.example.blockpuzzle", output);
        Assert.Contains("android: currentActivity.startActivity android.intent.action.SEND text/plain", output);
        Assert.Contains("android.intent.extra.TEXT=https://play.google.com/store/apps/details?id=com.example.blockpuzzle", output);
        Assert.Contains("firebase: join_group group_id=Play game", output);
        var last = Game.Last(output);
        Assert.DoesNotContain("GAME OVER", last);
        Assert.Contains("text score \"0\"", last);
        Assert.All(Enumerable.Range(0, 10), r => Assert.Equal("..........", Game.Row(last, r)));
        Assert.Equal(3, Regex.Matches(last, @"tap \d+ at").Count);
    }

    [Fact]
    public void Settings_OpensAfterLoading_EscapeClosesIt()
    {
        var output = Game.Play(Game.NewData(new Dictionary<string, string> { ["GuideDone"] = "1" }), "tap 40 760; wait 1.5; key Escape");
        // Split without Skip(1): screens[1] is the start screen, screens[2] follows the tap,
        // screens[3] the wait and screens[4] the Escape.
        var screens = Regex.Split(output, "(?=screen 480x800)");
        Assert.Contains("text title \"LOADING\"", screens[2]);
        Assert.Contains("ad: AdMob interstitial loaded", output);
        Assert.Contains("text title \"SETTINGS\"", screens[3]);
        Assert.DoesNotContain("tap button 8", screens[3]);
        Assert.DoesNotContain("SETTINGS", screens[4]);
        Assert.DoesNotContain("application quit", output);
    }

    [Fact]
    public void Mode_DayAndNightSwapColours_AndIsKept()
    {
        var data = Game.NewData(new Dictionary<string, string> { ["GuideDone"] = "1" });
        // The first screen is night (background 45,45,45) and the tap turns it to day; the later
        // run with a 2.5 s wait checks that day was kept.
        var output = Game.Play(data, "tap 100 760");
        Assert.Contains("background 45,45,45", output);
        var day = Game.Last(output);
        Assert.Contains("background 210,210,210", day);
        Assert.Contains("text score \"0\" at 200,760 colour 45,45,45", day);
        Assert.Contains("tap button 1 day", day);
        Assert.Contains("background 210,210,210", Game.Last(Game.Play(data, "wait 2.5")));
    }

    [Fact]
    public void Leaderboard_WithoutServer_SaysError_AndCloses()
    {
        // With no server the leaderboard's request fails; the second tap is expected to close the
        // board.
        var output = Game.Play(Game.NewData(new Dictionary<string, string> { ["GuideDone"] = "1" }), "tap 440 760; wait 0.1; tap 430 740");
        var screens = Regex.Split(output, "(?=screen 480x800)");
        Assert.Contains("text status \"Loading...\"", screens[2]);
        Assert.Contains("text status \"Error ! Please try again.\"", screens[3]);
        Assert.Contains("firebase: join_group group_id=Show Leaderboard", output);
        Assert.DoesNotContain("LEADERBOARD", screens[4]);
    }

    [Fact]
    public void SaveAndResume_EscapeKeepsBoardScoreAndUnplacedPieces()
    {
        var data = Game.NewData(Game.Saved(NearlyRow, 5, "0;3;1;"));
        var output = Game.Play(data, "wait 1.2; drag 240 155 30 355; key Escape; wait 1");
        Assert.Contains("application quit", output);
        var prefs = Game.Prefs(data);
        // Placing the bar of three on row 5 adds 3 to the kept 5, giving 8; the placed slot is
        // kept as -1 while pieces 0 and 1 stay.
        Assert.Equal("True;8;0;-1;1;", prefs["SaveData_tempData"]);

        var resumed = Game.Play(data, "wait 2.3; wait 1.2");
        // Cutting off the last header makes Last return the screen before it, the one printed
        // after the 2.3 s wait.
        var screen = Game.Last(resumed.Substring(0, resumed.LastIndexOf("screen 480x800")));
        Assert.Contains("text score \"8\"", screen);
        Assert.Equal("111111111.", Game.Row(screen, 0));
        Assert.Matches(@"^\d{3}\.{7}$", Game.Row(screen, 5));
        Assert.Contains("tap 0 at 80,155", screen);
        Assert.DoesNotContain("tap 3", screen);
        Assert.Contains("tap 1 at 400,155", screen);
        // Resuming is expected to clear the kept board.
        Assert.Equal("", Game.Prefs(data)["SaveData_map"]);
    }

    [Fact]
    public void Guide_ThreeStepsOnlyTheGap_ButtonsIgnored_NeverComesBack()
    {
        var data = Game.NewData();
        // The leaderboard tap should be ignored and the drag to 30,402 refused, while the drags to
        // 218,402, 218,402 and 265,355 are the three guide steps; after the last, the board
        // empties and three new pieces come.
        var output = Game.Play(data, "tap 440 760; drag 80 155 30 402; drag 80 155 218 402; wait 1; drag 240 155 218 402; wait 1; drag 400 155 265 355; wait 1.2");
        var screens = Regex.Split(output, "(?=screen 480x800)").Skip(1).ToArray();
        Assert.Matches(@"^\d{4}\.\d{5}$", Game.Row(screens[0], 4));
        // Row 10 shows a 'v' while the guide runs.
        Assert.Equal(" v", Game.Row(screens[0], 10));
        Assert.DoesNotContain("LEADERBOARD", screens[1]);
        Assert.Contains("tap 0 at 80,155", screens[2]);
        Assert.Matches(@"^\.{4}\d\.{5}$", Game.Row(screens[4], 0));
        Assert.Matches(@"^\d{5}\.\d{4}$", Game.Row(screens[6], 5));
        Assert.Equal(3, Regex.Matches(screens[8], @"tap \d+ at").Count);
        Assert.DoesNotContain("v", Game.Row(screens[8], 10));
        Assert.All(Enumerable.Range(0, 10), r => Assert.Equal("..........", Game.Row(screens[8], r)));
        Assert.Equal("1", Game.Prefs(data)["GuideDone"]);
        Assert.DoesNotContain("v", Game.Row(Game.Last(Game.Play(data, "wait 2.5")), 10));
    }

    [Fact]
    public void Sound_MusicAndEffects_MutedByMyMusic()
    {
        var output = Game.Play(Game.NewData(new Dictionary<string, string> { ["GuideDone"] = "1" }), "tap 440 760");
        Assert.Contains("sound: music (loop)", output);
        Assert.Contains("sound: drop", output);
        // MyMusic set to 0 is expected to silence both music and effects.
        var muted = Game.Play(Game.NewData(new Dictionary<string, string> { ["GuideDone"] = "1", ["MyMusic"] = "0" }), "tap 440 760; drag 80 155 218 402");
        Assert.DoesNotContain("sound:", muted);
    }
}
