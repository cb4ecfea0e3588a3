/*
 * Checks the first part of scene 0 through the host: the typed intro, the police car, the jigsaw
 * puzzle and its hints, the timed object search with its scoring, hint and zoom, and the stars
 * filled from the points won. Each test starts a fresh returning player through Play and moves to
 * the puzzle or the search with Play's helpers. It then sends tap, drag, zoom, pan, back and wait
 * commands and reads the results from displays, PlayerPrefs, the last sound effect and the camera.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SceneTests
{
    [Fact]
    public void EnteringASceneTypesItsIntroThenThePoliceCarArrivesThenThePuzzle()
    {
        var host = Play.Start(Play.Returning());
        host.Run("press MainMenuCotrol.SelectScene 0");
        // Right after entering only the start of the intro has been typed; eight seconds later the
        // whole Scene0Intro text shows.
        Assert.StartsWith("The old", Play.Menu.sceneIntroTextDisplay.text);
        host.Run("wait 8");
        Assert.Equal(TextManager.GetText("Scene0Intro"), Play.Menu.sceneIntroTextDisplay.text);
        host.Run("press MainMenuCotrol.ContinueAfterIntro");
        Assert.True(Play.Menu.policeCarHolder.activeSelf);
        // The siren replaces the menu music while the car is shown; three seconds later the
        // nine-piece puzzle takes over and the menu music returns.
        Assert.Equal("CarSiren", AudioManager.Instance.musicSource.clip.name);
        host.Run("wait 3");
        Assert.True(Play.Menu.puzzleMenu.activeSelf);
        Assert.False(Play.Menu.policeCarHolder.activeSelf);
        Assert.Equal("MainMenuMusic", AudioManager.Instance.musicSource.clip.name);
        Assert.Equal(9, Object.FindObjectsOfType<PuzzleDragScript>().Length);
    }

    [Fact]
    public void PoliceCarOutlineIsSetOnItsRenderer()
    {
        var host = Play.Start(Play.Returning());
        host.Run("press MainMenuCotrol.ShowPoliceCarAnim");
        var block = new MaterialPropertyBlock();
        GameObject.Find("PoliceCar").GetComponent<SpriteRenderer>().GetPropertyBlock(block);
        // Showing the car sets its outline through a property block on its renderer, using the
        // colour from its SpriteOutline.
        Assert.Equal(1f, block.GetFloat("_Outline"));
        Assert.Equal(GameObject.Find("PoliceCar").GetComponent<SpriteOutline>().colour, block.GetColor("_OutlineColor"));
    }

    [Fact]
    public void PuzzlePiecesSnapOnlyNearTheirPlaceAndTheWholePuzzleStartsTheSearch()
    {
        var host = Play.Start(Play.Returning());
        Play.ToPuzzle(host);
        var piece = Object.FindObjectsOfType<PuzzleDragScript>()[0];
        var home = Play.Home(piece);
        // 0.6 to the right of home is too far to snap; about 0.42 away, 0.3 across and 0.3 down,
        // the piece lands exactly on home with the PuzzleTap sound.
        host.Run(System.FormattableString.Invariant($"drag Piece(Clone)#0 {home.x + 0.6f} {home.y}"));
        Assert.False(piece.isInPlace);
        host.Run(System.FormattableString.Invariant($"drag Piece(Clone)#0 {home.x + 0.3f} {home.y - 0.3f}"));
        Assert.True(piece.isInPlace);
        Assert.Equal(home, (Vector2)piece.transform.position);
        Assert.Equal("PuzzleTap", Play.LastSound);
        // Placing the rest completes the puzzle; a second later the search starts with five listed
        // items and, on this first time, the zoom tutorial, recorded in shownZoomTutorial.
        Play.SolvePuzzle(host);
        Assert.True(PuzzleDragScript.isPuzzleDone);
        host.Run("wait 1");
        Assert.False(Play.Menu.puzzleMenu.activeSelf);
        Assert.Equal(5, Play.Listed.Length);
        Assert.Contains("ZoomTutorial(Clone)", Host.Display());
        Assert.Equal(1, PlayerPrefs.GetInt("shownZoomTutorial"));
    }

    [Fact]
    public void PuzzleHintSpendsAHintAndMovesAPieceHomeOrWithoutHintsOpensTheHintShop()
    {
        var host = Play.Start(Play.Returning(("numberOfHints", 1)));
        Play.ToPuzzle(host);
        // With one hint, using it moves a single piece home after the wait and spends the hint;
        // with none left it opens the hint shop and moves nothing more.
        host.Run("press PuzzleGenerator.UseHintForPuzzle");
        host.Run("wait 2");
        Assert.Equal(0, PlayerPrefs.GetInt("numberOfHints"));
        var moved = Object.FindObjectsOfType<PuzzleDragScript>().Single(p => p.isInPlace);
        Assert.Equal(Play.Home(moved), (Vector2)moved.transform.position);
        Assert.Equal("0", Play.Menu.puzzleHintDisplay.text);
        host.Run("press PuzzleGenerator.UseHintForPuzzle");
        Assert.True(Play.Menu.hintShopPanel.activeSelf);
        Assert.Single(Object.FindObjectsOfType<PuzzleDragScript>(), p => p.isInPlace);
    }

    [Fact]
    public void SearchCollectsListedObjectsForPointsTheClueShowsAndAllCollectedFillsTheStars()
    {
        var host = Play.Start(Play.Returning());
        Play.ToSearch(host);
        var first = Play.Listed[0];
        // An object collected early gives 10000 points, counts toward fifteen and leaves both the
        // list and the scene.
        host.Run("tap " + first);
        Assert.Equal("10000", Play.Scenes.pointsDisplay.text);
        Assert.Equal("1/15", Play.Scenes.collectedItemNumberDisplay.text);
        Assert.DoesNotContain(first, Play.Listed);
        Assert.False(GameObject.Find(first));
        while (Play.Listed.Length > 0)
        {
            // The knife is taken as soon as it is listed, because it shows a clue panel that
            // ContinueAfterIntro closes before the search goes on; every other item plays
            // EvidenceFound.
            var next = Play.Listed.Contains("Knife") ? "Knife" : Play.Listed[0];
            host.Run("tap " + next);
            if (next == "Knife")
            {
                Assert.Equal("MainEvidenceFound", Play.LastSound);
                Assert.Equal("Knife", Play.Menu.newClueDisplay.sprite.name);
                Assert.Equal(1, PlayerPrefs.GetInt("0Knife"));
                host.Run("press MainMenuCotrol.ContinueAfterIntro");
            }
            else Assert.Equal("EvidenceFound", Play.LastSound);
        }
        // After the last item, eight seconds bring the scene-done menu, which saves the points won
        // and gives one filled star; the third star is hidden.
        host.Run("wait 8");
        Assert.True(Play.Menu.sceneDoneMenu.activeSelf);
        int points = int.Parse(Play.Scenes.pointsDisplay.text);
        Assert.Equal(points, PlayerPrefs.GetInt("0totalScenePoints"));
        Assert.Equal(points.ToString(), Play.Menu.pointsWonDisplay.text);
        Assert.Equal(1, PlayerPrefs.GetInt("0totalStars"));
        Assert.Equal(1f, Play.Menu.stars[0].fill.fillAmount);
        Assert.False(Play.Menu.stars[2].gameObject.activeSelf);
    }

    [Fact]
    public void ObjectsCollectedAfterAMinuteGiveHalfThePoints()
    {
        var host = Play.Start(Play.Returning());
        Play.ToSearch(host);
        // Sixty seconds into the search an object is worth 5000 instead of 10000.
        host.Run("wait 60");
        host.Run("tap " + Play.Listed[0]);
        Assert.Equal("5000", Play.Scenes.pointsDisplay.text);
    }

    [Fact]
    public void ThreeMoreCollectsWithinSevenSecondsOfTheFirstGiveABonus()
    {
        var host = Play.Start(Play.Returning());
        Play.ToSearch(host);
        // Three quick collects give 30000; the fourth, within seven seconds of the first, adds
        // 10000 plus a 5000 bonus for 45000. After eight seconds a new run of four adds another
        // 45000, reaching 90000.
        for (int i = 0; i < 3; i++) host.Run("tap " + Play.Listed[0]);
        Assert.Equal("30000", Play.Scenes.pointsDisplay.text);
        host.Run("tap " + Play.Listed[0]);
        Assert.Equal("45000", Play.Scenes.pointsDisplay.text);
        host.Run("wait 8");
        for (int i = 0; i < 4; i++) host.Run("tap " + Play.Listed[0]);
        Assert.Equal("90000", Play.Scenes.pointsDisplay.text);
    }

    [Fact]
    public void EveryThirdMissOnTheBackgroundCosts5000Points()
    {
        var host = Play.Start(Play.Returning());
        Play.ToSearch(host);
        // Three misses at a score of 0 leave it at 0; after one item gives 10000, two more misses
        // change nothing and the third costs 5000 with WrongChoice, so the collect between them
        // does not restart the miss count.
        for (int i = 0; i < 3; i++) host.Run("tap 4.2 2.8");
        Assert.Equal("0", Play.Scenes.pointsDisplay.text);
        host.Run("tap " + Play.Listed[0]);
        for (int i = 0; i < 2; i++) host.Run("tap 4.2 2.8");
        Assert.Equal("10000", Play.Scenes.pointsDisplay.text);
        host.Run("tap 4.2 2.8");
        Assert.Equal("5000", Play.Scenes.pointsDisplay.text);
        Assert.Equal("WrongChoice", Play.LastSound);
    }

    [Fact]
    public void SearchHintMakesOneListedObjectGlowAndOnlyItCanBeTapped()
    {
        var host = Play.Start(Play.Returning(("numberOfHints", 1)));
        Play.ToSearch(host);
        // The hint makes exactly one listed object glow, with the preset's outline width and the
        // hint material; tapping another listed object collects nothing until the glowing one is
        // taken, and with no hints left the next use opens the hint shop.
        host.Run("press MainMenuCotrol.UseHintGame");
        Assert.Equal("0", Play.Menu.hintsDisplay.text);
        var glowing = Object.FindObjectsOfType<SpriteGlow.SpriteGlowEffect>().Single();
        Assert.Contains(glowing.name, Play.Listed);
        Assert.Equal(Play.Scenes.spriteGlowPreset.OutlineWidth, glowing.OutlineWidth);
        Assert.Same(Play.Scenes.hintMat, glowing.GetComponent<SpriteRenderer>().material);
        host.Run("tap " + Play.Listed.First(n => n != glowing.name));
        Assert.Equal("0/15", Play.Scenes.collectedItemNumberDisplay.text);
        host.Run("tap " + glowing.name);
        Assert.Equal("1/15", Play.Scenes.collectedItemNumberDisplay.text);
        host.Run("press MainMenuCotrol.UseHintGame");
        Assert.True(Play.Menu.hintShopPanel.activeSelf);
    }

    [Fact]
    public void LeavingASceneWithTheBackKeyLeavesNoHintOrTimerRunningIntoTheNextVisit()
    {
        var host = Play.Start(Play.Returning());
        Play.ToSearch(host);
        // Back first closes the zoom tutorial, then leaves the scene while the hint is still
        // active.
        host.Run("press MainMenuCotrol.UseHintGame");
        host.Run("back");
        Assert.False(Play.Menu.newZoomTutorial);
        host.Run("back");
        Assert.True(Play.Menu.sceneSelectionMenu.activeSelf);
        // On the next visit the timer moves exactly ten seconds for a ten-second wait, and a new
        // hint leaves a single glowing object, so nothing from the first visit carries over.
        Play.ToSearch(host);
        var start = TimeSpan.ParseExact(Play.Scenes.timerDisplay.text, @"mm\:ss", null);
        host.Run("wait 10");
        Assert.Equal(start + TimeSpan.FromSeconds(10), TimeSpan.ParseExact(Play.Scenes.timerDisplay.text, @"mm\:ss", null));
        host.Run("press MainMenuCotrol.UseHintGame");
        Assert.Equal(3, MainMenuCotrol.numberOfHints);
        Assert.Single(Object.FindObjectsOfType<SpriteGlow.SpriteGlowEffect>());
    }

    [Fact]
    public void ZoomAndPanMoveTheCameraWithoutTakingThePanForATapAndHomeResetsIt()
    {
        var host = Play.Start(Play.Returning());
        Play.ToSearch(host);
        // The camera starts at size 5: a scroll of 2 gives 5 - 2 * 1 = 3, and a scroll of 10 is
        // clamped at the minimum size 2.
        host.Run("zoom 2");
        Assert.Equal(3f, Camera.main.orthographicSize);
        host.Run("zoom 10");
        Assert.Equal(2f, Camera.main.orthographicSize);
        var item = GameObject.Find(Play.Listed[0]).transform.position;
        // The tap collects an item; the pan after it moves the camera to (1, -1), within the 3
        // units allowed at size 2 (5 - 2), and is not taken for a tap, so the count stays 1/15.
        host.Run(System.FormattableString.Invariant($"tap {item.x} {item.y}"));
        host.Run("pan 1 -1");
        Assert.Equal(new Vector3(1, -1, -10), Camera.main.transform.position);
        Assert.Equal("1/15", Play.Scenes.collectedItemNumberDisplay.text);
        // Zooming out to size 5 leaves 5 - 5 = 0 room to pan, so Pan clamps the camera back to its
        // start position.
        host.Run("zoom -10");
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
        host.Run("zoom 2");
        // Going home restores the start size and turns zooming off.
        host.Run("press ScenesControl.GoHome");
        Assert.Equal(5f, Camera.main.orthographicSize);
        Assert.False(Zoom.canZoom);
    }

    /// <summary>
    /// Each row gives the points already in star 0, the points won and the points expected in star
    /// 1, whose fill is those points over 100000; in the second row 20000 + 80000 fills star 0
    /// exactly and leaves 0 for star 1.
    /// </summary>
    [Theory]
    [InlineData(0, 130000, 50000)]
    [InlineData(20000, 80000, 0)]
    public void AFullStarOverflowsIntoTheNext(int starPoints, int won, int nextStarPoints)
    {
        var host = Play.Start(Play.Returning(("0totalScenePoints", 20000), ("currentPoints0Star0", starPoints)));
        host.Run("press MainMenuCotrol.SelectScene 0");
        // ShowSceneDoneMenu is called directly with the points won, skipping the search; the
        // six-second wait lets the points be added to the stars.
        Play.Menu.ShowSceneDoneMenu("0", won);
        host.Run("wait 6");
        Assert.Equal(20000 + won, PlayerPrefs.GetInt("0totalScenePoints"));
        Assert.Equal(1, PlayerPrefs.GetInt("0totalStars"));
        Assert.Equal(1, PlayerPrefs.GetInt("0Star0"));
        Assert.Equal(nextStarPoints, PlayerPrefs.GetInt("currentPoints0Star1"));
        Assert.Equal(nextStarPoints / 100000f, Play.Menu.stars[1].fill.fillAmount, 3);
        Assert.Equal("AddingCoins", Play.LastSound);
    }
}
