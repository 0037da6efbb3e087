/*
 * Checks the board rules on one game built once per test class: which cells each piece may use,
 * the placement preview, clearing a full row and column, cell effects, the FPS label, the
 * screenshot share and two helper classes. A static constructor points GAME_DATA at a fresh data
 * folder, clears http_proxy, builds the scene and runs ten frames before any test runs. Every test
 * then drives that same GamePlayController singleton through Frames. Tests that touch the board
 * call ResetGame first, so no test depends on cells left by another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, in one game in this process, built as the start program builds it.
public class RuleTests
{
    /// <summary>
    /// The data folder is made once; the GuideDone preference is already set in it.
    /// </summary>
    static readonly string data = Game.NewData(new Dictionary<string, string> { ["GuideDone"] = "1" });

    static RuleTests()
    {
        // GAME_DATA must be set before Scene.Build, which is the call that reads it.
        Environment.SetEnvironmentVariable("GAME_DATA", data);
        // Setting the variable to null removes it, so this game runs with no proxy.
        Environment.SetEnvironmentVariable("http_proxy", null);
        Scene.Build();
        Frames(10);
    }

    /// <summary>
    /// Each Player.Frame call moves the game forward one frame, and coroutines started on Play move
    /// with it.
    /// </summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Player.Frame();
    }

    /// <summary>
    /// Every test shares this one controller, so its board keeps state between tests.
    /// </summary>
    static GamePlayController Play { get { return GamePlayController._instance; } }

    // The cells of each piece as (row, column) from its anchor, drawn from the pieces' pictures.
    static readonly (int, int)[][] shapes = {
        new[] { (0, 0) }, new[] { (0, 0), (1, 0) }, new[] { (0, 0), (1, 0), (0, 1) }, new[] { (0, 0), (0, 1), (0, 2) },
        new[] { (0, 0), (1, 0), (0, 1), (1, 1) }, new[] { (0, 0), (-1, 1), (0, 1), (0, 2) },
        new[] { (0, 0), (1, 0), (2, 0), (3, 0) }, new[] { (0, 0), (1, 0), (1, 1), (1, 2) },
        new[] { (0, 0), (0, 1), (0, 2), (0, 3), (0, 4) }, new[] { (0, 0), (0, 1), (0, 2), (1, 2), (2, 2) },
        new[] { (0, 0), (0, 1), (0, 2), (1, 0), (1, 1), (1, 2), (2, 0), (2, 1), (2, 2) },
    };

    [Fact]
    public void EachPiece_FitsOnlyWhereAllItsCellsAreOnTheBoard_AndEmpty()
    {
        Play.ResetGame();
        for (int id = 0; id < shapes.Length; id++)
        {
            // Positions -1 and 100 are off the board, so no piece may go there.
            Assert.False(Play.isCanPutBlock(id, -1, 1));
            Assert.False(Play.isCanPutBlock(id, 100, 1));
            for (int i = 0; i < 100; i++)
            {
                // Position i stands for row i / 10 and column i % 10. No offset has a negative
                // column, so only the right edge is checked. For example, piece 3 at 98 would need
                // columns 8, 9 and 10, so it does not fit.
                bool inside = shapes[id].All(c => c.Item1 + i / 10 >= 0 && c.Item1 + i / 10 < 10 && c.Item2 + i % 10 < 10);
                Assert.True(inside == Play.isCanPutBlock(id, i, 1), "piece " + id + " at " + i);
            }
        }
        // With the fourth argument true the piece is placed, not just tested.
        Play.isCanPutBlock(0, 55, 1, true);
        Assert.False(Play.isCanPutBlock(0, 55, 1));
        // The 3x3 piece at 33 would cover rows 3 to 5 and columns 3 to 5, which includes the
        // filled cell 55. At 56 it covers rows 5 to 7 and columns 6 to 8 and misses cell 55.
        Assert.False(Play.isCanPutBlock(10, 33, 1));
        Assert.True(Play.isCanPutBlock(10, 56, 1));
    }

    [Fact]
    public void Preview_ShowsThePieceWhereItWouldLand_OnlyWhereItFits()
    {
        Play.ResetGame();
        Frames(40);
        Play.ShowMagicBlock(0, 45, Vector3.zero);
        Frames(1);
        // Cell 45 is row 4, column 5, so the mark sits at index 5 of row 4.
        Assert.Equal(".....+....", Game.Row(Scene.Screen(), 4));
        Play.ShowMagicBlock(3, 45, Vector3.zero);
        Frames(1);
        Assert.Equal(".....+++..", Game.Row(Scene.Screen(), 4));
        Play.ShowMagicBlock(3, 98, Vector3.zero);
        Frames(1);
        // Piece 3 at 98 runs off the right edge, so no preview is drawn anywhere.
        Assert.DoesNotContain("+", Scene.Screen());
        // Clears the preview so later screens show no '+'.
        Play.EndShowMagicBlock();
    }

    [Fact]
    public void FullRowAndColumn_ClearTogether_WithTheBonusForTwoLines()
    {
        Play.ResetGame();
        Frames(1);
        // This fills row 3 in columns 0 to 8. It also fills column 9 in every row but row 3: 9, 19
        // and 29, then 49 to 99. Cell 39 is left free.
        for (int i = 0; i < 9; i++)
        {
            Play.isCanPutBlock(0, 30 + i, 2, true);
            Play.isCanPutBlock(0, i < 3 ? i * 10 + 9 : i * 10 + 19, 2, true);
        }
        Frames(1);
        int before = Play._myScore;
        // Placing at 39 fills row 3 and column 9 at the same time.
        Assert.True(Play.isCanPutBlock(0, 39, 2, true));
        Frames(1);
        // The score rises by one for the placed cell plus 50 for the two cleared lines.
        Assert.Equal(before + 1 + 50, Play._myScore);
        // Every cell of the cleared row and column takes a one-cell piece again.
        Assert.All(Enumerable.Range(0, 10), i => Assert.True(Play.isCanPutBlock(0, 30 + i, 1) && Play.isCanPutBlock(0, i * 10 + 9, 1)));
    }

    [Fact]
    public void CellEffect_ParticleBurstWhenChosen()
    {
        Play.ResetGame();
        Frames(40);
        CellScript.isUseEffect = true;
        try
        {
            // Filling all of row 7 clears it, so its ten cells each start a burst.
            for (int i = 0; i < 10; i++) Play.isCanPutBlock(0, 70 + i, 3, true);
            Frames(1);
            var bursts = CellsManager._instance.GetComponentsInChildren<ParticleSystem>();
            Assert.Equal(10, bursts.Count(p => !p.isStopped));
            Assert.Contains("**********", Scene.Screen());
            Frames(30);
            Assert.All(bursts, p => Assert.True(p.isStopped));
        }
        finally { CellScript.isUseEffect = false; }
    }

    [Fact]
    public void FpsLabel_CountsTheFramesOfTheLastSecond()
    {
        Frames(35);
        Assert.Contains("label \"FPS:31\"", Scene.Screen());
    }

    [Fact]
    public void SharePicture_WritesTheScreenToScreenShotPng()
    {
        Scene.Screen();
        Play.StartCoroutine(FenvoRoManage.SharePicture("title", "subject", "text"));
        // One frame lets the coroutine run far enough to write the file into the GAME_DATA folder.
        Frames(1);
        Assert.StartsWith("screen 480x800", File.ReadAllText(Path.Combine(data, "ScreenShot.png")));
    }

    [Fact]
    public void Common_AssertsOnlyInAssertBuilds()
    {
        Common.Assert(true, "fine");
        // A false condition throws, with the message built from the format and its arguments.
        Assert.Throws<UnityException>(() => Common.Assert(false, "{0} broken", "rule"));
    }

    [Fact]
    public void IOSInterface_ReachesTheNativeStandIn()
    {
        // These calls assert nothing; the test passes as long as none of them throws.
        IOSInterface.Share();
        IOSInterface.Admob(true, false);
        IOSInterface.Inapp_BoughtItem(3);
        IOSInterface.Watch_Vungle();
        IOSInterface.GameCenter(true, true, 120);
    }
}
