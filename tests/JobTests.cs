/*
 * Black-box tests of the example program: each test starts Example.dll with dotnet, writes a
 * script of commands to its standard input and checks the screens it prints. PlayIn splits the
 * output at the "== " echo, so screens[0] is the start screen and screens[i] begins with the echo
 * of the i-th command. Line picks one labelled line of a screen, and Position and X read
 * coordinates from it. Play gives each run a fresh temporary folder, so PlayerPrefs.txt starts
 * absent, while the high-score test shares one folder across three runs.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test plays the start as a player would, in a process and working folder of its own, since
/// the game's static events live as long as the process.
/// </summary>
public class JobTests
{
    /// <summary>The screens that the start prints: [0] at the start, then one a command.</summary>
    private static string[] PlayIn(string folder, params string[] commands)
    {
        // The working folder decides where the program reads and writes PlayerPrefs.txt.
        var startInfo = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            WorkingDirectory = folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using var process = Process.Start(startInfo);
        // All commands go in at once and input is closed, so the program's ReadLine returns null
        // after the last command and the program ends.
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        // Reading to the end before waiting keeps a full output pipe from stalling the child
        // process.
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // The text before the first "== " is empty and dropped; the piece for a command that ends
        // the program holds only its echo.
        return output.Split("== ").Skip(1).ToArray();
    }

    private static string[] Play(params string[] commands) => PlayIn(Directory.CreateTempSubdirectory().FullName, commands);

    /// <summary>
    /// Returns what follows "name:" on the first such line, e.g. "paused" from "path: paused";
    /// First throws if the screen has no such line.
    /// </summary>
    private static string Line(string screen, string name) =>
        screen.Split('\n').First(line => line.StartsWith(name + ":")).Substring(name.Length + 1).Trim();

    /// <summary>
    /// The \b and the required " (" after an optional colon keep "MirrorEnemy" from matching inside
    /// "RevertedMirrorEnemy" or "MirrorEnemyMC".
    /// </summary>
    private static float[] Position(string screen, string name) =>
        Regex.Match(screen, "\\b" + Regex.Escape(name) + ":? \\(([^)]*)\\)").Groups[1].Value.Split(", ")
            .Select(value => float.Parse(value, CultureInfo.InvariantCulture)).ToArray();

    private static float X(string screen) => Position(screen, "player")[0];

    [Fact]
    public void E_starts_the_run()
    {
        var screens = Play("e", "wait 1");
        Assert.Equal("paused", Line(screens[0], "path"));
        Assert.Equal("playing", Line(screens[1], "path"));
        Assert.Equal("main", Line(screens[1], "music"));
        Assert.Contains("Highscore: 0", screens[1]);
        // screens[2] follows "wait 1"; z rounded to one decimal is 10.
        Assert.Equal(10, Position(screens[2], "player")[2], 1);
    }

    [Fact]
    public void A_and_d_change_lanes_during_a_run_only()
    {
        // The first "a" comes before "e" and does nothing; after the DeathCube, the "a" at index
        // 10 leaves x at 1.
        var screens = Play("a", "e", "a", "wait 0.4", "d", "wait 0.4", "d", "hit DeathCube", "wait 0.4", "a");
        Assert.Equal(0, X(screens[1]));
        Assert.Equal(-1, X(screens[3]));
        Assert.Equal(0, X(screens[5]));
        Assert.Equal(1, X(screens[7]));
        Assert.Equal(1, X(screens[10]));
    }

    [Fact]
    public void Lane_moves_stay_in_three_lanes_and_lock_input_for_a_while()
    {
        var screens = Play("e", "a", "d", "wait 0.25", "d", "wait 0.1", "d", "wait 0.4", "d", "wait 0.4", "d",
            "wait 0.4", "a", "wait 0.4", "a", "wait 0.4", "a", "wait 0.4", "a");
        // Index 3 is "d" right after "a" and index 5 is "d" after 0.25 s more; both are ignored,
        // so the lock lasts longer than a quarter second, and index 7, 0.1 s later, moves; indices
        // 11 and 19 push against the right and left edges.
        Assert.Equal(-1, X(screens[3]));
        Assert.Equal(-1, X(screens[5]));
        Assert.Equal(0, X(screens[7]));
        Assert.Equal(1, X(screens[9]));
        Assert.Equal(1, X(screens[11]));
        Assert.Equal(-1, X(screens[17]));
        Assert.Equal(-1, X(screens[19]));
    }

    [Fact]
    public void Enemies_mirror_each_lane_move()
    {
        var screens = Play("e", "d", "wait 0.1", "wait 0.2", "a", "wait 0.4");
        // Index 1 is y: right after "d", MirrorEnemyMC is still at 0 and stays there after 0.1 s,
        // reaching -3 by 0.3 s, while the reverted mover is at 3 and the slow one at -3 at once.
        Assert.Equal(0, Position(screens[2], "MirrorEnemyMC")[1]);
        Assert.Equal(3, Position(screens[2], "RevertedMirrorEnemyMC")[1]);
        Assert.Equal(-3, Position(screens[2], "SlowMirrorEnemyMC")[1]);
        Assert.Equal(0, Position(screens[3], "MirrorEnemyMC")[1]);
        Assert.Equal(-3, Position(screens[4], "MirrorEnemyMC")[1]);
        Assert.InRange(Position(screens[4], "MirrorEnemy")[1], -2.99f, -0.5f);
        Assert.Equal(3, Position(screens[4], "RevertedMirrorEnemy")[1]);
        Assert.Equal(-3, Position(screens[4], "SlowMirrorEnemy")[1]);
        foreach (var enemy in new[] { "MirrorEnemyMC", "RevertedMirrorEnemyMC", "SlowMirrorEnemyMC", "SlowMirrorEnemy" })
            Assert.Equal(0, Position(screens[6], enemy)[1]);
    }

    [Fact]
    public void Movement_stays_between_its_targets()
    {
        var screen = Play("e", "d", "wait 2")[3];
        var player = Position(screen, "player");
        var enemy = Position(screen, "MirrorEnemy");
        var movement = Position(screen, "movement");
        for (var axis = 0; axis < 3; axis++)
            Assert.Equal((player[axis] + enemy[axis]) / 2, movement[axis], 1);
    }

    [Fact]
    public void An_ice_cube_scores_and_fills_the_meter_that_then_drains()
    {
        var screens = Play("e", "hit IceCube", "hit IceCube", "wait 0.32");
        Assert.Contains("Score: 10", screens[2]);
        // The first cube's 20 rush points already read 19 on this screen, the second cube brings
        // 39, and 19 frames later the meter reads 38.
        Assert.StartsWith("19 ", Line(screens[2], "rush"));
        Assert.Equal("main collect", Line(screens[2], "music"));
        Assert.Equal("", Line(screens[2], "pickups"));
        Assert.StartsWith("39 ", Line(screens[3], "rush"));
        Assert.StartsWith("38 ", Line(screens[4], "rush"));
    }

    [Fact]
    public void A_bottle_in_ice_scores_and_fills_the_meter()
    {
        var screen = Play("e", "hit BottleInIce")[2];
        // The 25 and 30 that the program assigns to a bottle in ice.
        Assert.Contains("Score: 25", screen);
        Assert.StartsWith("30 ", Line(screen, "rush"));
        Assert.Equal("", Line(screen, "pickups"));
    }

    [Fact]
    public void A_health_fish_gives_health()
    {
        var screen = Play("e", "hit HealthFish")[2];
        Assert.Contains("Health: 4", screen);
        Assert.Equal("", Line(screen, "pickups"));
    }

    [Fact]
    public void A_damage_cube_hurts_then_blinks_the_player_invulnerable()
    {
        var screens = Play("e", "hit BottleInIce", "hit DamageCube", "wait 0.05", "hit DamageCube", "wait 0.6",
            "hit DamageCube", "hit BottleInIce");
        // After the first DamageCube, health goes from 3 to 2 and the meter from 30 to 30 - 20 =
        // 10.
        Assert.Contains("Health: 2", screens[3]);
        Assert.StartsWith("10 ", Line(screens[3], "rush"));
        // 0.05 s later the blink hides the mesh, a DamageCube then changes nothing, and after 0.6
        // s more the mesh is back and the next one hurts.
        Assert.DoesNotContain("Mesh", Line(screens[4], "shown"));
        Assert.Contains("Health: 2", screens[5]);
        Assert.Contains("Mesh", Line(screens[6], "shown"));
        Assert.Contains("Health: 1", screens[7]);
        Assert.StartsWith("30 ", Line(screens[8], "rush"));
    }

    [Fact]
    public void A_death_cube_loses_the_run()
    {
        var screens = Play("e", "hit BottleInIce", "hit DeathCube", "wait 0.5");
        Assert.Contains("Health: 0", screens[3]);
        // The newlines make this match a line of its own, not the " | "-joined texts line.
        Assert.Contains("\nScore: 25\n", screens[3]);
        Assert.Equal("paused", Line(screens[3], "path"));
        Assert.Equal("", Line(screens[3], "music"));
        Assert.Equal(Position(screens[3], "player")[2], Position(screens[4], "player")[2]);
    }

    [Fact]
    public void Tnt_lifts_the_player_and_holds_lane_moves()
    {
        var screens = Play("e", "hit TNTCube", "a", "wait 0.5", "a", "wait 0.1", "a");
        // Index 1 is y: the TNT lifts the player by 3 at once; a lane key while up, and again
        // right after landing at 0.5 s, is held, and one 0.1 s later moves.
        Assert.Equal(3, Position(screens[2], "player")[1]);
        Assert.Equal(0, X(screens[3]));
        Assert.Equal(0, Position(screens[4], "player")[1]);
        Assert.Equal(0, X(screens[5]));
        Assert.Equal(-1, X(screens[7]));
    }

    [Fact]
    public void A_jetpack_doubles_the_speed_until_the_lane_transition()
    {
        var screens = Play("e", "wait 1", "hit Jetpack", "wait 1", "hit TransactionCube", "wait 1");
        Assert.Contains("Jetpack", Line(screens[3], "shown"));
        // 10 units by the first second, then 20 more in a second with the jetpack; after the
        // TransactionCube drops it, the next second adds 10.
        Assert.Equal(30, Position(screens[4], "player")[2], 1);
        Assert.DoesNotContain("Jetpack", Line(screens[5], "shown"));
        Assert.Equal(40, Position(screens[6], "player")[2], 1);
    }

    [Fact]
    public void A_full_meter_starts_an_ice_rush_that_ends_when_drained()
    {
        var screens = Play("e", "wait 1", "hit BottleInIce", "hit BottleInIce", "hit BottleInIce", "hit BottleInIce",
            "hit IceCube", "hit DamageCube", "wait 7", "hit IceCube");
        Assert.DoesNotContain("Double Points!", screens[5]);
        // Three bottles are 90 rush points, short of the 100 cap; the fourth starts the rush.
        Assert.Contains("Double Points!", screens[6]);
        Assert.Contains("FrozenCube", Line(screens[6], "shown"));
        Assert.Contains("image: RGBA(0.000, 1.000, 1.000, 1.000)", screens[6]);
        // 120 = four bottles at 25 plus an IceCube's 10 doubled; a DamageCube next leaves health
        // at 3.
        Assert.Contains("Score: 120", screens[7]);
        Assert.Contains("Health: 3", screens[8]);
        Assert.DoesNotContain("Double Points!", screens[9]);
        Assert.DoesNotContain("FrozenCube", Line(screens[9], "shown"));
        // Seven seconds later the rush is over with the meter at 0, and the next IceCube adds a
        // plain 10.
        Assert.StartsWith("0 ", Line(screens[9], "rush"));
        Assert.Contains("Score: 130", screens[10]);
    }

    [Fact]
    public void Transaction_cubes_switch_lanes_in_pairs()
    {
        var screens = Play("e", "hit IceCube", "hit TransactionCube", "escape", "escape", "a", "wait 0.32",
            "hit TransactionCube", "a", "hit TransactionCube", "hit TransactionCube", "hit TransactionCube");
        // The first cube shows lane2 and hides lane1; an "a" after pausing and resuming still
        // leaves x at 0, and only after the second cube of the pair does "a" move.
        Assert.Equal("lane2 Mesh", Line(screens[3], "shown"));
        Assert.Equal(0, X(screens[6]));
        Assert.StartsWith("14 ", Line(screens[7], "rush"));
        Assert.Contains("Score: 15", screens[7]);
        Assert.Equal("lane2 Mesh", Line(screens[8], "shown"));
        Assert.Equal(-1, X(screens[9]));
        // The third cube shows lane3, and after the fifth no lane is shown.
        Assert.Equal("lane3 Mesh", Line(screens[10], "shown"));
        Assert.Equal("Mesh", Line(screens[12], "shown"));
    }

    [Fact]
    public void The_finish_wins_and_frees_the_camera()
    {
        var screen = Play("e", "hit BottleInIce", "hit FinishCube")[3];
        Assert.Contains("Good Job! Score:25 | New Record!", screen);
        Assert.Contains("Highscore: 25", screen);
        Assert.Contains("WinMenu", Line(screen, "shown"));
        Assert.DoesNotContain("on player", screen);
    }

    [Fact]
    public void The_high_score_outlives_the_program_until_reset()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        // The first run leaves a high score of 25 in the shared folder's PlayerPrefs.txt.
        PlayIn(folder, "e", "hit BottleInIce", "hit FinishCube");
        var screens = PlayIn(folder, "e", "hit IceCube", "hit FinishCube", "click ResetHighscore");
        Assert.Contains("Highscore: 25", screens[1]);
        // A 10-point finish neither beats 25 nor changes it; after ResetHighscore, a third run
        // starts at 0.
        Assert.DoesNotContain("New Record!", screens[3]);
        Assert.Contains("Highscore: 25", screens[3]);
        Assert.Contains("Highscore: 0", PlayIn(folder, "e")[1]);
    }

    [Fact]
    public void A_restart_puts_everything_back()
    {
        var screens = Play("e", "hit TransactionCube", "hit TransactionCube", "hit BottleInIce", "hit Jetpack", "a",
            "wait 1", "hit DeathCube", "wait 1", "e", "wait 0.5", "a", "e", "wait 1");
        // Screen 10 is "e" after the death: lanes, pickups in the order they were hit, positions,
        // camera, texts and meter are all as at the start.
        Assert.Equal("lane1 Mesh", Line(screens[10], "shown"));
        Assert.Equal("TransactionCube TransactionCube BottleInIce Jetpack DeathCube", Line(screens[10], "pickups"));
        Assert.StartsWith("(0.00, 0.00, 0.00) camera: (0.00, 3.00, -6.00) on player", Line(screens[10], "player"));
        Assert.Contains("Score: 0 | Highscore: 0 | Health: 3", screens[10]);
        Assert.StartsWith("0 ", Line(screens[10], "rush"));
        // That "e" only restarts: the path stays paused and "a" does nothing until a second "e"
        // starts the run.
        Assert.Equal("paused", Line(screens[11], "path"));
        Assert.Equal(0, Position(screens[11], "player")[2]);
        Assert.Equal(0, X(screens[12]));
        Assert.Equal(10, Position(screens[14], "player")[2], 1);

        screens = Play("e", "hit BottleInIce", "hit BottleInIce", "hit BottleInIce", "hit BottleInIce", "d",
            "hit FinishCube", "click RestartFromMenu", "e", "hit IceCube");
        // A restart from the win menu during an ice rush clears the record and double-points
        // labels, and the next IceCube scores a plain 10.
        Assert.Equal("lane1 Mesh", Line(screens[8], "shown"));
        Assert.Contains("(0.00, 3.00, -6.00) on player", screens[8]);
        Assert.DoesNotContain("New Record!", screens[8]);
        Assert.DoesNotContain("Double Points!", screens[8]);
        Assert.Contains("Score: 10", screens[10]);
    }

    [Fact]
    public void Escape_pauses_and_resumes_the_game()
    {
        var screens = Play("e", "hit TNTCube", "escape", "wait 1", "e", "a", "escape", "wait 0.6", "a");
        Assert.Contains("PauseMenu", Line(screens[3], "shown"));
        Assert.Contains("Paused", screens[3]);
        Assert.Equal("pause", Line(screens[3], "music"));
        // Pressing e and a while paused moves nothing; Assert.Equal compares the arrays element by
        // element.
        Assert.Equal(Position(screens[3], "player"), Position(screens[6], "player"));
        Assert.Contains("PauseMenu", Line(screens[5], "shown"));
        Assert.Equal("main", Line(screens[7], "music"));
        Assert.DoesNotContain("PauseMenu", Line(screens[7], "shown"));
        Assert.Equal(0, Position(screens[8], "player")[1]);
        Assert.Equal(-1, X(screens[9]));
    }

    [Fact]
    public void Keys_while_paused_neither_restart_nor_bring_back_music_without_a_run()
    {
        var screens = Play("escape", "escape", "e", "hit DeathCube", "escape", "e", "escape", "e");
        Assert.Equal("", Line(screens[2], "music"));
        // An "e" while paused after a death does not restart, resuming plays no music, and an "e"
        // after that restarts with 3 health.
        Assert.Contains("Health: 0", screens[6]);
        Assert.Equal("", Line(screens[7], "music"));
        Assert.Contains("Health: 3", screens[8]);
    }

    [Fact]
    public void Exit_ends_the_program()
    {
        var screens = Play("e", "click ExitGame", "a");
        // The start screen, the "e" screen and the bare echo of "click ExitGame": the program ends
        // before it prints a screen, so "a" is never read.
        Assert.Equal(3, screens.Length);
        Assert.Equal("click ExitGame\n", screens[2]);
    }
}
