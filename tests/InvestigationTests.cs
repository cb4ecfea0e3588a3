/*
 * Checks the investigation half of scene 0 through the host's typed commands: the tablet and its
 * tutorials, dragging found evidence to the lab, timed analyses and the dialogue after them, the
 * phases that follow, the arrest and the unlocking of scene 1. Each test starts a fresh player
 * from prefs built by Play, most through AfterFirstSearch, then sends press, drag and wait
 * commands. It reads the results back from MainMenuCotrol's fields, the printed display and
 * PlayerPrefs. Analysis finish times are real-clock values made by FinishIn, so a test that needs
 * one to pass sleeps the thread as well as waiting game time.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class InvestigationTests
{
    /// <summary>Scene 0 after its first search: the knife found, one star, the tablet's tutorials seen.</summary>
    static Host AfterFirstSearch(params (string, object)[] more) =>
        Play.Start(Play.Returning(new (string, object)[] { ("0Knife", 1), ("0totalStars", 1), ("0phase", 0), ("tabletTutorail", 1) }.Concat(more).ToArray()));

    [Fact]
    public void FirstVisitToTheTabletShowsItsTutorialThenTheDragTutorial()
    {
        // No tabletTutorail key is given here, unlike AfterFirstSearch, so entering the scene is
        // the tablet's first visit and must set that key to 1 at once.
        var host = Play.Start(Play.Returning(("0Knife", 1), ("0totalStars", 1)));
        host.Run("press MainMenuCotrol.SelectScene 0");
        Assert.True(Play.Menu.tabletMenu.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("tabletTutorail"));
        // Five seconds of game time let the tutorial text be typed far enough for its opening
        // words to show.
        host.Run("wait 5");
        Assert.Contains("introTextDisplay: \"This is your tablet.", Host.Display());
        host.Run("press IntroMenuScript.IntroMenuTap");
        // Tapping the intro brings up the drag tutorial, and the tutorial's own button destroys it
        // again.
        Assert.Contains("DragTutorial(Clone)", Host.Display());
        host.Run("press DragTutorial(Clone).DestroyDragTutorial");
        Assert.DoesNotContain("DragTutorial(Clone)", Host.Display());
    }

    [Fact]
    public void TheTabletListsFoundEvidenceAndDraggingItToTheWrongPlaceSendsItBack()
    {
        var host = AfterFirstSearch();
        host.Run("press MainMenuCotrol.SelectScene 0");
        Assert.Equal("Knife", Play.Menu.evidenceNames[0].text);
        Assert.Equal("Evidence", Play.Menu.evidenceDisplays[0].tag);
        // Only the knife has been found, so the second evidence slot stays disabled; with one star
        // in hand the continue button stays hidden.
        Assert.False(Play.Menu.evidenceDisplays[1].enabled);
        Assert.False(Play.Menu.continueButton.activeSelf);
        var start = Play.Menu.evidenceDisplays[0].transform.position;
        // Dropping the knife on the witness spot is a wrong choice: it plays WrongChoice, goes
        // back to its start position and costs no star.
        host.Run("drag Knife WitnessRef");
        Assert.Equal("WrongChoice", Play.LastSound);
        Assert.Equal(start, Play.Menu.evidenceDisplays[0].transform.position);
        Assert.Equal(1, PlayerPrefs.GetInt("0totalStars"));
        // A drop on a plain point away from every target also sends it back and opens no analysis.
        host.Run("drag Knife 0 3");
        Assert.Equal(start, Play.Menu.evidenceDisplays[0].transform.position);
        Assert.False(Play.Menu.analysisMenu.activeSelf);
    }

    [Fact]
    public void EvidenceDraggedToTheLabStartsAnAnalysisForAStarAndItsTimerCountsDown()
    {
        var host = AfterFirstSearch();
        host.Run("press MainMenuCotrol.SelectScene 0");
        // Dropping on the lab spends the one star, saves the evidence name and opens the analysis
        // menu with the lab sprite and a price of 100.
        host.Run("drag Knife LabRef");
        Assert.Equal(0, PlayerPrefs.GetInt("0totalStars"));
        Assert.Equal("Knife", PlayerPrefs.GetString("EvidenceOnAnalysis"));
        Assert.True(Play.Menu.analysisMenu.activeSelf);
        Assert.Equal("Examination is in progress", Play.Menu.analysisTypeDisplay.text);
        Assert.Same(Play.Menu.labSprite, Play.Menu.analysisMenu.GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.Equal("100", Play.Menu.priceDisplay.text);
        // Only the start of the timer is checked, since it is already counting down from just
        // under forty minutes.
        Assert.StartsWith("00:39:5", Play.Menu.timerDisplay.text);
    }

    [Fact]
    public void WithoutAStarTheNotEnoughStarsMenuOpens()
    {
        // The later entry replaces AfterFirstSearch's star, leaving none, which is why the
        // continue button shows here.
        var host = AfterFirstSearch(("0totalStars", 0));
        host.Run("press MainMenuCotrol.SelectScene 0");
        Assert.True(Play.Menu.continueButton.activeSelf);
        host.Run("drag Knife LabRef");
        Assert.True(Play.Menu.noEnoughtStarsMenu.activeSelf);
        // A drop refused for lack of a star saves no analysis.
        Assert.False(PlayerPrefs.HasKey("EvidenceOnAnalysis"));
        Assert.Equal("WrongChoice", Play.LastSound);
    }

    /// <summary>
    /// A finish time the given number of seconds from now, in the DateTime.ToBinary form that
    /// analisysFinishTime holds; a negative count gives a time already past.
    /// </summary>
    static string FinishIn(double seconds) => (DateTime.Now + TimeSpan.FromSeconds(seconds)).ToBinary().ToString();

    [Fact]
    public void AnAnalysisEndsByItselfOnceItsSavedFinishTimeHasPassed()
    {
        // A knife analysis one second from its end is already running when the scene is entered.
        var host = AfterFirstSearch(("EvidenceOnAnalysis", "Knife"), ("itemToTalkAbout", "Knife"), ("analisysFinishTime", FinishIn(1)));
        host.Run("press MainMenuCotrol.SelectScene 0");
        Assert.True(Play.Menu.analysisHolder.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("KnifeAnalysed"));
        // The finish time is on the real clock, so the thread sleeps past it; the following wait
        // lets a frame see that it has passed, marking the knife analysed and moving scene 0 to
        // phase 1.
        Thread.Sleep(1100);
        host.Run("wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("KnifeAnalysed"));
        Assert.Equal(1, PlayerPrefs.GetInt("0phase"));
        Assert.True(Play.Menu.afterAnalysisHolder.activeSelf);
        // A second player whose finish time passed before entering: the analysis is closed on
        // entry, the phase advances and EvidenceOnAnalysis is removed.
        host = Play.Start(Play.Returning(("0Knife", 1), ("EvidenceOnAnalysis", "Knife"), ("itemToTalkAbout", "Knife"), ("analisysFinishTime", FinishIn(-1))));
        host.Run("press MainMenuCotrol.SelectScene 0");
        Assert.Equal(1, PlayerPrefs.GetInt("0phase"));
        Assert.False(PlayerPrefs.HasKey("EvidenceOnAnalysis"));
    }

    [Fact]
    public void FinishingWithCoinsEndsTheAnalysisAtOnceThenTheDialogueAndTheWitnessIsFlagged()
    {
        var host = AfterFirstSearch(("EvidenceOnAnalysis", "Knife"), ("itemToTalkAbout", "Knife"), ("analisysFinishTime", FinishIn(1)));
        host.Run("press MainMenuCotrol.SelectScene 0");
        // Paying with coins marks the knife analysed and flags the butler witness in scene 0
        // without waiting out the timer.
        host.Run("press MainMenuCotrol.FinishAnalysisWithCoins");
        Thread.Sleep(1100);
        Assert.Equal(100, MainMenuCotrol.totalCoins);
        Assert.Equal(1, PlayerPrefs.GetInt("KnifeAnalysed"));
        Assert.Equal(1, PlayerPrefs.GetInt("0WitnessButler"));
        // Each six-second wait lets one line of the after-analysis dialogue be typed in full; the
        // lab character speaks first, then the detective.
        host.Run("wait 6");
        Assert.Equal(TextManager.GetText("KnifeAnalysed0"), Play.Menu.afterAnalysisText.text);
        Assert.Same(Play.Menu.labChar, Play.Menu.charDisplay.sprite);
        host.Run("press MainMenuCotrol.TalkAboutEvidenece1");
        host.Run("wait 6");
        Assert.Equal(TextManager.GetText("KnifeAnalysed1"), Play.Menu.afterAnalysisText.text);
        Assert.Same(Play.Menu.detectiveChar, Play.Menu.charDisplay.sprite);
        // The last press of the dialogue returns to the tablet, where the witness now fills the
        // second slot and the first check mark is ticked.
        host.Run("press MainMenuCotrol.TalkAboutEvidenece1");
        Assert.True(Play.Menu.tabletMenu.activeSelf);
        Assert.Equal("Witness", Play.Menu.evidenceDisplays[1].tag);
        Assert.Same(Play.Menu.checkMarkSprite, Play.Menu.checkMarks[0].sprite);
        host.Run("wait 6");
        // The new-witness message follows; afterwards TalkAboutWitness is gone and the phase stays
        // at 1.
        Assert.Contains("introTextDisplay: \"" + TextManager.GetText("NewWitness"), Host.Display());
        Assert.False(PlayerPrefs.HasKey("TalkAboutWitness"));
        Assert.Equal(1, PlayerPrefs.GetInt("0phase"));
    }

    [Fact]
    public void FinishingWithoutTheCoinsOpensTheShop()
    {
        // Fifty coins are fewer than the price of 100, so finishing with coins opens the shop and
        // leaves both the analysis and the coins as they were.
        var host = AfterFirstSearch(("totalCoins", 50), ("EvidenceOnAnalysis", "Knife"), ("analisysFinishTime", FinishIn(2400)));
        host.Run("press MainMenuCotrol.SelectScene 0");
        host.Run("press MainMenuCotrol.FinishAnalysisWithCoins");
        Assert.True(Play.Menu.shopPanel.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("KnifeAnalysed"));
        Assert.Equal(50, MainMenuCotrol.totalCoins);
    }

    [Fact]
    public void ContinuePlaysTheSceneAgainForTheNextPhaseThenAfterTheLastAnalysisTheArrest()
    {
        // Phase 1 with the witness found but not analysed and no stars: continuing replays the
        // search instead of opening the arrest.
        var host = AfterFirstSearch(("KnifeAnalysed", 1), ("0phase", 1), ("0WitnessButler", 1), ("0totalStars", 0));
        host.Run("press MainMenuCotrol.SelectScene 0");
        host.Run("press MainMenuCotrol.ContinueFromTabletMenu");
        host.Run("wait 4");
        // The replay skips the puzzle and lists five of fifteen items, leaving out the witness
        // already found.
        Assert.False(Play.Menu.puzzleMenu.activeSelf);
        Assert.Equal(5, Play.Listed.Length);
        Assert.DoesNotContain("WitnessButler", Play.Scenes.currentItems.ConvertAll(i => i.name));
        Assert.Equal(15, Play.Scenes.currentItems.Count);
        // Once the witness is analysed too, the next continue opens the arrest menu, which names
        // the evidence and the suspects.
        PlayerPrefs.SetInt("WitnessButlerAnalysed", 1);
        host.Run("press ScenesControl.GoHome");
        host.Run("press MainMenuCotrol.SelectScene 0");
        host.Run("press MainMenuCotrol.ContinueFromTabletMenu");
        Assert.True(Play.Menu.arrestMenu.activeSelf);
        Assert.Equal("Witness", Play.Menu.arrestMenuEvidenceNameDisplays[1].text);
        Assert.Equal("Mr. Gray", Play.Menu.suspect0NameDisplay.text);
    }

    [Fact]
    public void ArrestingTheRightSuspectFinishesTheSceneAndUnlocksTheNextWhichASecondStartShows()
    {
        // Both pieces of evidence analysed and phase 2, so continuing goes straight to the arrest
        // menu.
        var host = AfterFirstSearch(("KnifeAnalysed", 1), ("WitnessButlerAnalysed", 1), ("0phase", 2), ("0WitnessButler", 1));
        host.Run("press MainMenuCotrol.SelectScene 0");
        host.Run("press MainMenuCotrol.ContinueFromTabletMenu");
        // Suspect 1 is the wrong one: DoArrest closes the panel and the scene stays unfinished.
        host.Run("press MainMenuCotrol.ArrestSuspect 1");
        Assert.Equal(TextManager.GetText("WrongPersonArrested"), Play.Menu.suspectArrestTextDisplay.text);
        Assert.Equal("WrongChoice", Play.LastSound);
        host.Run("press MainMenuCotrol.DoArrest");
        Assert.False(Play.Menu.afterArrestPanel.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("sceneFinished0"));
        // Suspect 0 is right, and the scene is marked finished as soon as the choice is made,
        // before the closing DoArrest presses; the second of those returns to scene selection.
        host.Run("press MainMenuCotrol.ArrestSuspect 0");
        Assert.Equal(TextManager.GetText("RightPersonArrested"), Play.Menu.suspectArrestTextDisplay.text);
        Assert.Equal(1, PlayerPrefs.GetInt("sceneFinished0"));
        host.Run("press MainMenuCotrol.DoArrest");
        Assert.Equal(TextManager.GetText("AfterArrest"), Play.Menu.suspectArrestTextDisplay.text);
        host.Run("press MainMenuCotrol.DoArrest");
        Assert.True(Play.Menu.sceneSelectionMenu.activeSelf);
        AssertSceneOneUnlockedWithTwoPhasesOnSceneZero();
        // Starting again from a copy of the saved prefs checks that the unlock is rebuilt from
        // those prefs alone.
        PlayerPrefs.Save();
        Play.Start(File.ReadAllText(PlayerPrefs.FilePath));
        AssertSceneOneUnlockedWithTwoPhasesOnSceneZero();
    }

    /// <summary>
    /// On scene 1's button child 0 is hidden, child 1 shown and the colour white; child 2 of scene
    /// 0's button holds its phase markers, of which the first two of three are on.
    /// </summary>
    static void AssertSceneOneUnlockedWithTwoPhasesOnSceneZero()
    {
        var buttons = Play.Menu.sceneButtons;
        Assert.False(buttons[1].transform.GetChild(0).gameObject.activeSelf);
        Assert.True(buttons[1].transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal(Color.white, buttons[1].color);
        var phases = buttons[0].transform.GetChild(2);
        Assert.True(phases.gameObject.activeSelf);
        Assert.Equal(new[] { true, true, false }, new[] { 0, 1, 2 }.Select(k => phases.GetChild(k).gameObject.activeSelf));
    }

    [Fact]
    public void UnlockScenesKeepsLaterScenesLockedUntilTheirPredecessorIsFinished()
    {
        // Scene 1 has a saved phase, but scene 0 is not finished, so scene 1 stays locked: child 0
        // shown, the disabled colour and no phase markers.
        var host = Play.Start(Play.Returning(("1phase", 1)));
        var buttons = Play.Menu.sceneButtons;
        Assert.True(buttons[1].transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(Play.Menu.disabledColor, buttons[1].color);
        Assert.False(buttons[1].transform.GetChild(2).gameObject.activeSelf);
        host.Run("press MainMenuCotrol.FinishSceneBruteForce");
        // Both flags hold 0 or 1, so the bitwise & is 1 only when the brute-force finish has set
        // each of them.
        Assert.Equal(1, PlayerPrefs.GetInt("KnifeAnalysed") & PlayerPrefs.GetInt("WitnessButlerAnalysed"));
        Assert.False(buttons[1].transform.GetChild(0).gameObject.activeSelf);
        Assert.True(buttons[1].transform.GetChild(2).GetChild(0).gameObject.activeSelf);
    }
}
