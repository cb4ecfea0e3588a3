using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A player at the example's start: their own prefs file, the game's statics as at a first start, the main scene.</summary>
public static class Play
{
    public static Host Start(string prefs = null)
    {
        // A new prefs file per start keeps each test's saves away from the next.
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        if (prefs != null) File.WriteAllText(PlayerPrefs.FilePath, prefs);
        // Statics outlive a scene reload, so each start puts them back to a first-launch state.
        PuzzleDragScript.usingHint = ScenesControl.hintActive = TextManager.isArabic = false;
        MainMenuCotrol.isIntroActive = MainMenuCotrol.isCarAnimOn = MainMenuCotrol.textAnimOn = false;
        UnityEngine.Purchasing.StoreStandIn.approves = AdManager.didFinishWatchingVideo = false;
        // A fixed seed keeps anything drawn from UnityEngine.Random the same on every run.
        UnityEngine.Random.InitState(1);
        var host = new Host();
        host.Start();
        return host;
    }

    /// <summary>Saved prefs: ints and strings, a later entry replacing an earlier one.</summary>
    public static string Prefs(params (string key, object value)[] entries)
    {
        var ints = new Dictionary<string, int>();
        var strings = new Dictionary<string, string>();
        foreach (var (key, value) in entries)
        {
            // Removing the key from both maps lets a later entry change its type as well as its
            // value; a value that is neither int nor string throws on the cast.
            ints.Remove(key);
            strings.Remove(key);
            if (value is int i) ints[key] = i; else strings[key] = (string)value;
        }
        return JsonSerializer.Serialize(new { ints, strings });
    }

    /// <summary>Prefs of a player who has seen the intro and collected today's reward, and more.</summary>
    public static string Returning(params (string, object)[] more) =>
        Prefs(new (string, object)[] { ("firstStartEver", 1), ("noOfStarts", 1), ("lastCollect", DateTime.Now.DayOfWeek.ToString()) }.Concat(more).ToArray());

    public static MainMenuCotrol Menu => MainMenuCotrol.Instance;
    public static ScenesControl Scenes => Menu.gameMenu.GetComponent<ScenesControl>();
    /// <summary>
    /// null when no one-shot sound has played yet.
    /// </summary>
    public static string LastSound => AudioManager.Instance.effectsSource.lastOneShot?.name;

    /// <summary>Enters scene 0, continues after its intro and waits out the police car.</summary>
    public static void ToPuzzle(Host host)
    {
        host.Run("press MainMenuCotrol.SelectScene 0");
        host.Run("press MainMenuCotrol.ContinueAfterIntro");
        host.Run("wait 4");
    }

    /// <summary>Goes to the puzzle and drags every piece to its place.</summary>
    public static void ToSearch(Host host)
    {
        ToPuzzle(host);
        SolvePuzzle(host);
        host.Run("wait 1");
    }

    public static void SolvePuzzle(Host host)
    {
        var pieces = Object.FindObjectsOfType<PuzzleDragScript>();
        for (int i = 0; i < pieces.Length; i++)
        {
            if (pieces[i].isInPlace) continue;
            var home = Home(pieces[i]);
            // Invariant formatting keeps '.' as the decimal point under any culture.
            host.Run(FormattableString.Invariant($"drag Piece(Clone)#{i} {home.x} {home.y}"));
        }
    }

    /// <summary>Where a piece belongs: its rect's centre on the preview, as a player reads it off the screen.</summary>
    public static Vector2 Home(PuzzleDragScript piece)
    {
        var sprite = piece.GetComponent<SpriteRenderer>().sprite;
        var preview = Menu.puzzleMenu.GetComponent<PuzzleGenerator>().preview.GetComponent<SpriteRenderer>().bounds.min;
        // Rect is in pixels, and dividing by 100 gives world units for sprites at 100 pixels per
        // unit: a rect at x 200 with width 100 puts the centre 2.5 units right of the preview's
        // left edge.
        return new Vector2(preview.x + (sprite.rect.x + sprite.rect.width / 2) / 100, preview.y + (sprite.rect.y + sprite.rect.height / 2) / 100);
    }

    /// <summary>What the game prints while the commands run.</summary>
    public static string Printed(Host host, params string[] commands)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        // The finally restores the console even when a command throws, so later output is not
        // captured.
        try { foreach (var command in commands) host.Run(command); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>The names on the item buttons.</summary>
    public static string[] Listed => Scenes.itemButtons.Where(b => b.gameObject.activeSelf).Select(b => Scenes.itemButtonDisplays[Scenes.itemButtons.IndexOf(b)].text).ToArray();
}
