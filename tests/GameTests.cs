// The game's jobs, run as play/ runs them: its scenes, its typed lines and Engine.Frame. The
// engine's state is static, so the tests share one class and run one at a time.
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Drives the game through Program.Step and the registered scenes, then checks player, crumb and
/// screen state read straight from the loaded objects. Each test loads its own scene first, because
/// Load clears whatever objects the previous test left. StartMiniGame runs one frame so every
/// behaviour has run Start before a test reads it. Frames repeats one typed line, so a key held for
/// n frames is n Steps.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // xUnit builds a new instance for each test, so this runs every time, but it only
        // reassigns the same scene entries.
        Program.Register();
    }

    static PlayerController Player => Engine.Objects.Select(o => o.GetComponent<PlayerController>()).First(p => p != null);

    static void Frames(int count, string keys = "")
    {
        // An empty line names no button and no key, so it runs a frame with nothing down.
        for (int i = 0; i < count; i++)
            Program.Step(keys);
    }

    static PlayerController StartMiniGame()
    {
        SceneManager.LoadScene("MiniGame");
        Frames(1);
        return Player;
    }

    [Fact]
    public void MenuButtonsLoadTheirScenes()
    {
        SceneManager.LoadScene("Start");
        // Step trims the line and clicks the Start scene's button of that name instead of running
        // a frame.
        Program.Step("play");
        Assert.Equal("MiniGame", Engine.Scene);
        SceneManager.LoadScene("Controls");
        Program.Step("menu");
        Assert.Equal("Start", Engine.Scene);
    }

    [Fact]
    public void HelpKeyLoadsControls()
    {
        StartMiniGame();
        Program.Step("h");
        Assert.Equal("Controls", Engine.Scene);
    }

    [Fact]
    public void WalksAlongMinusForwardAndTurns()
    {
        var player = StartMiniGame();
        Frames(10, "w");
        // Ten w frames reach z = -2, so each frame moves 0.2 units, and ten s frames undo it
        // exactly.
        Assert.Equal(-2f, player.transform.position.z, 0.01f);
        Frames(10, "s");
        Assert.Equal(0f, player.transform.position.z, 0.01f);
        // 45 d frames give 90 degrees, 2 per frame, after which w walks along minus x.
        Frames(45, "d");
        Assert.Equal(90f, player.transform.eulerAngles.y, 0.01f);
        Frames(10, "w");
        Assert.Equal(-2f, player.transform.position.x, 0.01f);
        // 90 a frames turn 180 degrees back, from 90 to -90, which eulerAngles reports as 270.
        Frames(90, "a");
        Assert.Equal(270f, player.transform.eulerAngles.y, 0.01f);
    }

    [Fact]
    public void JumpsOnlyFromTheFloor()
    {
        var player = StartMiniGame();
        Program.Step("j");
        Frames(10);
        Assert.True(player.transform.position.y > 1f);
        // A second j while airborne is not counted, so j stays 1.
        Program.Step("j");
        Assert.Equal(1, player.j);
        // Rigidbody.Step sets y to exactly 0 on landing, so the equality holds; 500 frames caps
        // the wait.
        for (int i = 0; i < 500 && player.transform.position.y > 0f; i++)
            Frames(1);
        Assert.Equal(0f, player.transform.position.y);
    }

    [Fact]
    public void EachKeyDropsItsCrumbInFrontAndTheFirstUnlocksTheTopView()
    {
        var player = StartMiniGame();
        Frames(45, "d");
        Assert.False(player.canPeek);
        foreach (var (key, name) in new[] { ("r", "red"), ("o", "orange"), ("y", "yellow"), ("g", "green"), ("b", "blue"), ("v", "violet"), ("p", "pink") })
        {
            Program.Step(key);
            var position = GameObject.Find(name).transform.position;
            // After the turn, each crumb lands one unit along plus x from the player, at height 3.
            Assert.Equal(player.transform.position.x + 1f, position.x, 0.01f);
            Assert.Equal(3f, position.y, 0.01f);
            Assert.Equal(player.transform.position.z, position.z, 0.01f);
            Assert.True(player.canPeek);
        }
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1 }, new[] { player.r, player.o, player.y, player.g, player.b, player.v, player.p });
    }

    [Fact]
    public void TopViewNeedsADropAndFreezesThePlayer()
    {
        var player = StartMiniGame();
        // With no crumb dropped yet, c leaves the main camera on.
        Program.Step("c");
        Assert.True(player.main.enabled);
        Program.Step("y");
        Program.Step("c");
        Assert.False(player.main.enabled);
        Assert.True(player.top.enabled);
        Program.Step("w");
        Program.Step("r");
        // While the top camera is on, w moves nothing and r drops nothing.
        Assert.Equal(0f, player.transform.position.z);
        Assert.Equal(0, player.r);
        Program.Step("c");
        Program.Step("c");
        Assert.True(player.main.enabled);
        Assert.Equal(1, player.c);
    }

    [Fact]
    public void WalkingPastTheEndShowsTheStatsOnce()
    {
        var player = StartMiniGame();
        // The end screen may be hidden until the player reaches it.
        var endScreen = GameObject.Find("End");
        endScreen.SetActive(false);
        Program.Step("b");
        // Status prints each text once, through its shown set, even when the object is inactive,
        // so Single means the stats appear on one step only. 300 steps of 0.2 would reach z = -60.
        var shown = Enumerable.Range(0, 300).Select(_ => Program.Step("w")).Where(s => s.Contains("days passed")).ToList();
        var end = Assert.Single(shown);
        Assert.Contains(" blue crumbs: 1\n violet crumbs: 0", end);
        Assert.Contains("days passed: 0.01", end);
        Assert.True(endScreen.activeSelf);
        Assert.True(player.transform.position.z < -50f && player.transform.position.z > -50.5f);
    }

    [Fact]
    public void CrumbsEvolveWithTheirChuckPatches()
    {
        StartMiniGame();
        foreach (var key in new[] { "r", "o", "g", "p" })
            Program.Step(key);
        Frames(1);
        var crumbs = new[] { "red", "orange", "green", "pink" }.Select(GameObject.Find).ToArray();
        // dynamic reads evolution and state_str by name on four unrelated script types.
        var scripts = new dynamic[] { crumbs[0].GetComponent<RedCrumb>(), crumbs[1].GetComponent<OrangeCrumb>(), crumbs[2].GetComponent<GreenCrumb>(), crumbs[3].GetComponent<PinkCrumb>() };
        var sparksAtFour = new int?[4];
        var clock = Stopwatch.StartNew();
        // chuck runs as its own process, so wall time bounds the loop as well.
        while (sparksAtFour.Any(s => s == null) && clock.Elapsed.TotalSeconds < 30)
        {
            Frames(1);
            for (int i = 0; i < 4; i++)
                if (scripts[i].evolution == 4)
                    sparksAtFour[i] ??= crumbs[i].transform.GetChild(0).GetComponent<ParticleSystem>().emitted;
        }
        Frames(100);
        Assert.Equal(new[] { "state0", "state1", "state2", "state3" }, scripts.Select(s => (string)s.state_str));
        for (int i = 0; i < 4; i++)
        {
            // Child 0 is the Sparks object that Crumb<T> parents to each crumb; an unchanged count
            // shows no sparks came after evolution 4.
            var sparks = crumbs[i].transform.GetChild(0).GetComponent<ParticleSystem>();
            Assert.Equal(sparksAtFour[i], sparks.emitted);
            Assert.False(sparks.isPlaying);
            Assert.True(crumbs[i].transform.localScale.x > 1f);
            Assert.True(crumbs[i].GetComponent<Halo>().m_Size > 0.35f);
            Assert.True(crumbs[i].GetComponent<MeshRenderer>().material.color.a < 1f);
        }
    }
}
