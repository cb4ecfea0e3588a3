/*
 * Starts the menu from chosen saved prefs and checks first-start defaults, the intro, the rate
 * menu, the daily reward streak, music, progress reset, the back key, links and language loading.
 * Play.Start builds the menu from PlayerPrefs, and host.Run sends presses, waits and the back key.
 * Results are read from PlayerPrefs, the static counters, the audio sources and the text the host
 * displays.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartSavesHintsAndCoinsPlaysMenuMusicAndAfterTheSplashShowsTheIntro()
    {
        // With no saved prefs this is a first start, and the defaults of 5 hints, 200 coins and
        // English are saved at once.
        var host = Play.Start();
        Assert.Equal(5, PlayerPrefs.GetInt("numberOfHints"));
        Assert.Equal(200, PlayerPrefs.GetInt("totalCoins"));
        Assert.Equal("local_en", PlayerPrefs.GetString("UsedLanguage"));
        Assert.Equal("MainMenuMusic", AudioManager.Instance.musicSource.clip.name);
        Assert.False(AudioManager.Instance.musicSource.mute);
        Assert.Equal("LogoIn", Play.LastSound);
        // The == null comparison uses Unity's equality for destroyed objects, so the splash has
        // been destroyed and not merely hidden.
        Assert.True(Play.Menu.splash == null);
        Assert.True(Play.Menu.sceneButtons[1].transform.GetChild(0).gameObject.activeSelf);
        Assert.Contains("introTextDisplay: \"Welcome", Host.Display());
    }

    [Fact]
    public void SavedMusicOffStartsMuted()
    {
        // A saved musicOn of 1 means the music is off, so the source starts muted and the off
        // sprite is shown.
        Play.Start(Play.Returning(("musicOn", 1)));
        Assert.True(AudioManager.Instance.musicSource.mute);
        Assert.Same(Play.Menu.musicOffSprite, Play.Menu.musicOnOffDisplay.sprite);
    }

    [Fact]
    public void FirstStartIntroTypesEachTextThenShowsTheDailyReward()
    {
        var host = Play.Start();
        Assert.Equal(1, PlayerPrefs.GetInt("firstStartEver"));
        // Each of the three intro pages needs up to 6 seconds before its tap prompt shows. Tapping
        // page i moves to Intro i, which is checked by its first 10 characters, and the third tap
        // closes the intro.
        for (int i = 1; i <= 3; i++)
        {
            host.Run("wait 6");
            Assert.Contains("tapToContinue: \"Tap to continue\"", Host.Display());
            host.Run("press IntroMenuScript.IntroMenuTap");
            if (i < 3) Assert.Contains("introTextDisplay: \"" + TextManager.GetText("Intro" + i).Substring(0, 10), Host.Display());
        }
        Assert.DoesNotContain("IntroMenu(Clone)", Host.Display());
        Assert.True(Play.Menu.dailyRewardPanel.activeSelf);
    }

    /// <summary>
    /// From one start the count goes to 2 and the daily reward shows. At 3 starts an unrated player
    /// gets the rate menu and the count goes back to 0. Once rated, the count still resets but
    /// neither panel shows.
    /// </summary>
    [Theory]
    [InlineData(1, 0, "dailyRewardPanel", 2)]
    [InlineData(3, 0, "rateMenu", 0)]
    [InlineData(3, 1, null, 0)]
    public void LaterStartsCountToTheRateMenuWhileNotRated(int starts, int rated, string shown, int startsAfter)
    {
        Play.Start(Play.Prefs(("firstStartEver", 1), ("noOfStarts", starts), ("rated", rated)));
        Assert.Equal(shown == "dailyRewardPanel", Play.Menu.dailyRewardPanel.activeSelf);
        Assert.Equal(shown == "rateMenu", Play.Menu.rateMenu.activeSelf);
        Assert.Equal(startsAfter, PlayerPrefs.GetInt("noOfStarts"));
    }

    [Theory]
    [InlineData("Rate", true)]
    [InlineData("RateApp", false)]
    public void RatingRecordsRatedAndClosesTheRateMenu(string button, bool dailyRewardAfter)
    {
        var host = Play.Start(Play.Prefs(("firstStartEver", 1), ("noOfStarts", 3)));
        // Both buttons save rated as 1 and close the rate menu, but only Rate leaves the daily
        // reward panel open.
        host.Run("press MainMenuCotrol." + button);
        Assert.False(Play.Menu.rateMenu.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("rated"));
        Assert.Equal(dailyRewardAfter, Play.Menu.dailyRewardPanel.activeSelf);
    }

    /// <summary>
    /// A streak goes on only when the last collect was yesterday. Streak 2 shows x2 with 2
    /// checkmarks and pays 2 hints, taking 5 to 7. Streak 1 shows x50 and pays 50 coins, taking 200
    /// to 250. A gap of 2 or 7 days, or a streak of 7, starts again at x1 with no checkmarks and 1
    /// hint.
    /// </summary>
    [Theory]
    [InlineData(1, 2, "x2", 2, 7, 200)]
    [InlineData(1, 1, "x50", 1, 5, 250)]
    [InlineData(2, 3, "x1", 0, 6, 200)]
    [InlineData(1, 7, "x1", 0, 6, 200)]
    [InlineData(7, 3, "x1", 0, 6, 200)]
    public void DailyRewardGoesOnFromYesterdayElseStartsAgain(int daysSinceCollect, int streak, string shown, int checkmarks, int hints, int coins)
    {
        var last = DateTime.Today.AddDays(-daysSinceCollect);
        // Both the weekday name and the date as DateTime.ToBinary text are saved. In the 7-day row
        // the weekday matches today's, yet the streak still starts again.
        var host = Play.Start(Play.Prefs(("firstStartEver", 1), ("numberOfHints", 5), ("totalCoins", 200), ("lastCollect", last.DayOfWeek.ToString()), ("lastCollectDate", last.ToBinary().ToString()), ("currentReward", streak)));
        var reward = Play.Menu.dailyRewardPanel.GetComponent<DailyChallangeScript>();
        Assert.Equal(shown, reward.rewardDisplay.text);
        Assert.Equal(checkmarks, reward.checkmarks.Count(c => c.activeSelf));
        host.Run("press DailyChallangeScript.CollectReward");
        Assert.Equal(hints, MainMenuCotrol.numberOfHints);
        Assert.Equal(coins, MainMenuCotrol.totalCoins);
        Assert.Equal(DateTime.Now.DayOfWeek.ToString(), PlayerPrefs.GetString("lastCollect"));
        Assert.Equal(DateTime.Today, DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("lastCollectDate"))));
        // Collecting destroys the panel, which is again checked through Unity's null equality.
        Assert.True(Play.Menu.dailyRewardPanel == null);
    }

    [Fact]
    public void DailyRewardIsGoneWhenTodaysWasCollected()
    {
        // The returning profile counts as having collected today, so the panel is already
        // destroyed at start.
        Play.Start(Play.Returning());
        Assert.True(Play.Menu.dailyRewardPanel == null);
    }

    [Fact]
    public void MusicToggleSavesAndMutesThenUnmutes()
    {
        var host = Play.Start(Play.Returning());
        // Each press flips musicOn and mutes or unmutes the music and effects sources together.
        host.Run("press MainMenuCotrol.MusicToggle");
        Assert.Equal(1, PlayerPrefs.GetInt("musicOn"));
        Assert.True(AudioManager.Instance.musicSource.mute && AudioManager.Instance.effectsSource.mute);
        host.Run("press MainMenuCotrol.MusicToggle");
        Assert.Equal(0, PlayerPrefs.GetInt("musicOn"));
        Assert.False(AudioManager.Instance.musicSource.mute || AudioManager.Instance.effectsSource.mute);
    }

    [Fact]
    public void ResetProgressKeepsHintsCoinsRatedAndLanguageAndReloadsTheScene()
    {
        // The seeded progress keys sceneFinished0 and 0phase must drop to 0, while hints, coins
        // and rated must survive.
        var host = Play.Start(Play.Returning(("numberOfHints", 7), ("totalCoins", 350), ("rated", 1), ("sceneFinished0", 1), ("0phase", 2)));
        var before = Play.Menu;
        host.Run("press resetProgressPanel.SetActive true");
        // Cancelling only hides the panel and leaves all saved values as they were.
        host.Run("press MainMenuCotrol.DontRESETPROGRESS");
        Assert.False(Play.Menu.resetProgressPanel.activeSelf);
        host.Run("press MainMenuCotrol.RESETPROGRESS");
        // A different Play.Menu instance shows that the scene was reloaded.
        Assert.NotSame(before, Play.Menu);
        Assert.Equal(new[] { 7, 350, 1, 0, 0 }, new[] { "numberOfHints", "totalCoins", "rated", "sceneFinished0", "0phase" }.Select(k => PlayerPrefs.GetInt(k)));
        Assert.Equal("local_en", PlayerPrefs.GetString("UsedLanguage"));
        Assert.True(Play.Menu.sceneButtons[1].transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void BackKeyClosesTheTopPanelGoesHomeFromASceneOrOpensTheExitMenu()
    {
        var host = Play.Start(Play.Returning());
        host.Run("press MainMenuCotrol.ShowShopPanel");
        // Back closes the topmost panel with a Click sound. From a puzzle it returns to scene
        // selection, and on the plain menu it opens the exit menu.
        host.Run("back");
        Assert.False(Play.Menu.shopPanel.activeSelf);
        Assert.Equal("Click", Play.LastSound);
        Play.ToPuzzle(host);
        host.Run("back");
        Assert.True(Play.Menu.sceneSelectionMenu.activeSelf);
        Assert.False(Play.Menu.gameMenu.activeSelf || Play.Menu.puzzleMenu.activeSelf);
        host.Run("back");
        Assert.True(Play.Menu.exitMenu.activeSelf);
        host.Run("press MainMenuCotrol.ExitApp");
        Assert.True(host.quit);
    }

    [Fact]
    public void LinksOpenTheirPages()
    {
        // Printed collects what the host logs for the given commands: the two links log OpenURL
        // lines, while MoreGames logs a store page line.
        var output = Play.Printed(Play.Start(Play.Returning()), "press MainMenuCotrol.OpenFacebook", "press MainMenuCotrol.OpenPrivacy", "press MainMenuCotrol.MoreGames");
        Assert.Contains("OpenURL: https://www.facebook.com/examplegamestudio/", output);
        Assert.Contains("OpenURL: https://sites.google.com/site/examplestudioprivacy/", output);
        Assert.Contains("Store page: more games", output);
    }

    [Fact]
    public void EnglishIsReadFromTheShippedFileWithMultiLineEntriesAndUnknownKeysFallBack()
    {
        Play.Start(Play.Returning());
        // A multi-line entry comes back with its lines joined by \n, and a missing key, as in the
        // next two checks, returns the key itself.
        Assert.Equal("Welcome to Rosewood, detective!\nI am Charlie, your partner.", TextManager.GetText("Intro0"));
        Assert.Equal("Examination is in progress", TextManager.GetText("Examination is in progress"));
        Assert.Equal("no such key", TextManager.GetText("no such key"));
        Assert.Contains("Name#0: \"The Library\"", Host.Display());
        // Writes a file in msgid/msgstr form into the build output's Resources/Languages folder,
        // with a # comment and blank lines the loader must skip. The file is then loaded by name
        // without its extension.
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "local_test.txt"), "# a comment\n\nmsgid \"Lab\"\nmsgstr \"Labor\"\n\n");
        Assert.True(TextManager.LoadLanguage("local_test"));
        Assert.Equal("Labor", TextManager.GetText("Lab"));
    }

    [Fact]
    public void ArabicReplacesTheNamesAndFixesTheTextWhichIsShownAtOnce()
    {
        var host = Play.Start(Play.Returning(("UsedLanguage", "local_ar")));
        Assert.True(TextManager.isArabic);
        // Arabic entries are expected already passed through ArabicFixer.Fix with true, and a key
        // missing from the Arabic file, like Lab, still falls back to the key.
        Assert.Equal(ArabicSupport.ArabicFixer.Fix("جوجو: الدم على السكين ليس دم الضحية.", true), TextManager.GetText("KnifeAnalysed0"));
        Assert.Equal(ArabicSupport.ArabicFixer.Fix("مرحبا أيها المحقق!\nأنا دندش، شريكك.", true), TextManager.GetText("Intro0"));
        Assert.Equal("Lab", TextManager.GetText("Lab"));
        // With Arabic active, the text wrapper sets the whole string at once instead of typing it
        // out.
        Play.Menu.AnimateTextWrapper(Play.Menu.sceneIntroTextDisplay, "نص");
        Assert.Equal("نص", Play.Menu.sceneIntroTextDisplay.text);
    }
}
