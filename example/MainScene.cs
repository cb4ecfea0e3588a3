// The host's part: the main scene built in code, as Unity would load it from the scene file, with every object that
// the scripts are given in the inspector, the prefabs (kept under an inactive "Prefabs" object, so that they do not
// play) and the two crime scenes. Art is blank: a Texture2D of a given size and a Sprite made from it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SpriteGlow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every member is static and only Register is public; everything else runs from Build.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Hands Build to the scene manager as index 0, which Host.Start registers and then loads.
    /// </summary>
    public static void Register() => SceneManager.RegisterScene(0, Build);

    /// <summary>
    /// The sprite covers the whole texture, pivots on its centre and uses 100 pixels per unit, so a
    /// 1280×720 blank spans 12.8 by 7.2 world units; the name goes on the texture.
    /// </summary>
    static Sprite Blank(string name, int width = 100, int height = 100) =>
        Sprite.Create(new Texture2D(width, height) { name = name }, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100);

    /// <summary>
    /// SetParent with false keeps the new RectTransform's local values, so x and y are positions
    /// relative to the parent.
    /// </summary>
    static GameObject UI(string name, Transform parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Same as UI, then adds a T and returns that component rather than the GameObject.
    /// </summary>
    static T UI<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component => UI(name, parent, x, y).AddComponent<T>();

    static Image Picture(string name, Transform parent, Sprite sprite, float x = 0, float y = 0)
    {
        var image = UI<Image>(name, parent, x, y);
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// The Text starts empty; the key is handed to tx_LOC through its STRING field.
    /// </summary>
    static GameObject Label(string name, Transform parent, string key)
    {
        var go = UI(name, parent);
        go.AddComponent<Text>();
        go.AddComponent<tx_LOC>().STRING = key;
        return go;
    }

    /// <summary>
    /// Every label child is called Label, so a screen holds many of them and Display numbers them
    /// as Label#N.
    /// </summary>
    static GameObject Panel(string name, Transform parent, params string[] labels)
    {
        var panel = UI(name, parent);
        foreach (var key in labels) Label("Label", panel.transform, key);
        return panel;
    }

    /// <summary>
    /// One second of single-channel sound at 44100 Hz, 44100 samples, not streamed.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

    static void Build()
    {
        // The MainCamera tag makes this Camera.main, which Host uses for every screen conversion;
        // z = -10 keeps it in front of the scene sprites at z 0 and 1.
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        // The position is set first because Zoom's Awake stores it as the start point that panning
        // is clamped around.
        camera.AddComponent<Zoom>();
        // Host.Drag builds its PointerEventData on EventSystem.current, which needs this object.
        new GameObject("EventSystem", typeof(EventSystem));
        var prefabs = new GameObject("Prefabs").transform;
        // Deactivated before anything is parented to it, so each prefab placed under it is
        // inactive in the hierarchy from the start.
        prefabs.gameObject.SetActive(false);

        var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.musicSource = audio.gameObject.AddComponent<AudioSource>();
        audio.effectsSource = audio.gameObject.AddComponent<AudioSource>();
        // Order follows BgMusicEnum, since PlayMyAudio indexes by the enum value: index 0
        // MainMenu, index 1 CarSiren.
        audio.bgMusicClips = new[] { Clip("MainMenuMusic"), Clip("CarSiren") };
        audio.clickSound = Clip("Click");
        audio.wrongChoiceSound = Clip("WrongChoice");
        audio.arrestSound = Clip("Arrest");
        audio.addingCoinsSound = Clip("AddingCoins");
        audio.logoInSound = Clip("LogoIn");
        audio.puzzleTapSound = Clip("PuzzleTap");
        audio.superCollectSound = Clip("SuperCollect");
        audio.mainEvidenceFoundSound = Clip("MainEvidenceFound");
        audio.evidenceFoundSound = Clip("EvidenceFound");
        // Created with its component only; no field is set.
        new GameObject("Purchaser", typeof(Purchaser));

        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
        // MainMenuCotrol sits on the canvas and receives most of the references built below.
        var menu = canvas.gameObject.AddComponent<MainMenuCotrol>();
        menu.checkMarkSprite = Blank("CheckMark");
        menu.starSprite = Blank("Star");
        // The office and lab backgrounds are full-screen 1280×720 blanks; the two characters are
        // 300×500.
        menu.officeSprite = Blank("Office", 1280, 720);
        menu.labSprite = Blank("Lab", 1280, 720);
        menu.detectiveChar = Blank("Charlie", 300, 500);
        menu.labChar = Blank("Daisy", 300, 500);
        menu.musicOnSprite = Blank("MusicOn");
        menu.musicOffSprite = Blank("MusicOff");
        menu.disabledColor = new Color(0.5f, 0.5f, 0.5f);
        // Two crime scenes of 15 collectable items each; every tuple gives an evidence name, its
        // analysis price and the key its two onAnalysed lines are made from, and the first suspect
        // named is the guilty one.
        menu.scenePrefabs = new[]
        {
            CrimeScene(prefabs, 0, "Scene0Intro", "Book Candle Clock Globe Glasses Key Lamp Mug Pen Pipe Ring Rose Skull Umbrella Vase",
                new[] { ("Knife", 100, "KnifeAnalysed"), ("WitnessButler", 80, "WitnessButlerTalk") }, "Mr. Gray", "Lady Scarlet"),
            CrimeScene(prefabs, 1, "Scene1Intro", "Anchor Barrel Bottle Box Chain Compass Crab Fish Hat Hook Lantern Map Net Rope Wheel",
                new[] { ("Glove", 100, "GloveAnalysed"), ("WitnessSailor", 80, "WitnessSailorTalk"), ("Letter", 120, "LetterAnalysed") }, "Captain Stone", "Miss Pearl"),
        };

        menu.sceneSelectionMenu = UI("sceneSelectionMenu", canvas);
        menu.sceneSelectionMenu.AddComponent<ScrollRect>();
        menu.sceneButtons = new Image[2];
        for (int i = 0; i < 2; i++)
        {
            // Buttons sit at local x -3 and 3, from -3 + 6 * i.
            var button = menu.sceneButtons[i] = Picture("SceneButton" + i, menu.sceneSelectionMenu.transform, Blank("SceneButton" + i), -3 + 6 * i);
            // The lock shows on every button after the first, so only scene 0 starts open.
            Picture("Lock", button.transform, Blank("Lock")).gameObject.SetActive(i > 0);
            Picture("NextSceneMark", button.transform, Blank("NewScene")).gameObject.SetActive(false);
            var phases = UI("Phases", button.transform);
            // Three marks, Phase0 to Phase2, under each button's Phases holder.
            for (int k = 0; k < 3; k++) Picture("Phase" + k, phases.transform, Blank("PhaseDone"));
            Label("Name", button.transform, i == 0 ? "The Library" : "The Harbour");
        }

        // The settings panel holds three labels plus the music icon and starts hidden; the reset,
        // exit and rate panels are left active here.
        menu.settingsMenu = Panel("settingsMenu", canvas, "Settings", "Music", "Reset progress");
        menu.musicOnOffDisplay = UI<Image>("musicOnOffDisplay", menu.settingsMenu.transform);
        menu.settingsMenu.SetActive(false);
        menu.resetProgressPanel = Panel("resetProgressPanel", canvas, "Reset all progress?", "Yes", "No");
        menu.exitMenu = Panel("exitMenu", canvas, "Do you want to leave the game?", "Yes", "No");
        menu.rateMenu = Panel("rateMenu", canvas, "Do you like the game? Rate it!", "Rate", "Later");

        // gameMenu carries ScenesControl; the hint and coin displays under it go to
        // MainMenuCotrol, the item, point and timer displays to ScenesControl.
        var game = menu.gameMenu = UI("gameMenu", canvas);
        var scenes = game.AddComponent<ScenesControl>();
        menu.hintsDisplay = UI<Text>("hintsDisplay", game.transform);
        menu.gameMenuTotalCoinsDisplay = UI<Text>("gameMenuTotalCoinsDisplay", game.transform);
        Label("HintButton", game.transform, "Hint");
        Label("HomeButton", game.transform, "Home");
        scenes.itemButtons = new List<Animator>();
        scenes.itemButtonDisplays = new List<Text>();
        // Both lists are filled in the same loop, so itemButtons[i] and itemButtonDisplays[i]
        // belong to one button, an Animator with a child Text.
        for (int i = 0; i < 5; i++)
        {
            var button = UI<Animator>("ItemButton" + i, game.transform);
            scenes.itemButtons.Add(button);
            scenes.itemButtonDisplays.Add(UI<Text>("Text", button.transform));
        }
        scenes.collectedItemNumberDisplay = UI<Text>("collectedItemNumberDisplay", game.transform);
        scenes.pointsDisplay = UI<Text>("pointsDisplay", game.transform);
        scenes.timerDisplay = UI<Text>("timerDisplay", game.transform);
        scenes.hintAnimatorController = new RuntimeAnimatorController { name = "HintPulse" };
        scenes.hintMat = new Material(Shader.Find("Sprites/Glow"));
        scenes.bonusPointsSprite = Blank("BonusPoints");
        scenes.currentItems = new List<BoxCollider>();
        // The glow preset hangs under Prefabs like the other prefabs; only its colour, brightness
        // and outline width are set.
        var glow = scenes.spriteGlowPreset = new GameObject("GlowPreset", typeof(SpriteGlowEffect)).GetComponent<SpriteGlowEffect>();
        glow.transform.SetParent(prefabs);
        glow.GlowColor = new Color(1, 0.9f, 0.2f);
        glow.GlowBrightness = 3;
        glow.OutlineWidth = 4;
        var negativePoints = scenes.negativePointsPrefab = new GameObject("NegativePoints", typeof(SpriteRenderer), typeof(NegativePointsScript));
        negativePoints.transform.SetParent(prefabs);
        negativePoints.GetComponent<SpriteRenderer>().sprite = Blank("MinusPoints");

        // The chained assignment gives MainMenuCotrol and ScenesControl the same puzzleMenu
        // object, and the hint display likewise goes to both MainMenuCotrol and PuzzleGenerator.
        var puzzle = menu.puzzleMenu = scenes.puzzleMenu = UI("puzzleMenu", canvas);
        var generator = scenes.puzzleGenerator = puzzle.AddComponent<PuzzleGenerator>();
        menu.puzzleHintDisplay = generator.hintDisplay = UI<Text>("puzzleHintDisplay", puzzle.transform);
        Label("PuzzleHintButton", puzzle.transform, "Hint");
        // Preview is a plain Transform with a SpriteRenderer, not a UI element, placed under the
        // puzzle menu.
        generator.preview = new GameObject("Preview", typeof(SpriteRenderer)).transform;
        generator.preview.SetParent(puzzle.transform);
        var piece = new GameObject("Piece", typeof(SpriteRenderer), typeof(PuzzleDragScript));
        piece.transform.SetParent(prefabs);
        // The generator keeps the piece's PuzzleDragScript, not its GameObject.
        generator.piecePrefab = piece.GetComponent<PuzzleDragScript>();

        menu.sceneIntroMenu = UI("sceneIntroMenu", canvas);
        menu.sceneIntroTextDisplay = UI<Text>("sceneIntroTextDisplay", menu.sceneIntroMenu.transform);
        // newClueFoundText and tapToContinueGo hold whole GameObjects with a Label, unlike the
        // Text and Image displays beside them.
        menu.newClueFoundText = Label("newClueFoundText", menu.sceneIntroMenu.transform, "New clue found!");
        menu.newClueDisplay = UI<Image>("newClueDisplay", menu.sceneIntroMenu.transform);
        menu.tapToContinueGo = Label("tapToContinueGo", menu.sceneIntroMenu.transform, "Tap to continue");

        menu.policeCarHolder = UI("policeCarHolder", canvas);
        var car = new GameObject("PoliceCar", typeof(SpriteRenderer));
        car.transform.SetParent(menu.policeCarHolder.transform);
        car.GetComponent<SpriteRenderer>().sprite = Blank("PoliceCar", 300, 150);
        // A world sprite inside a UI holder, given a blue outline through SpriteOutline.
        car.AddComponent<SpriteOutline>().colour = new Color(0, 0.4f, 1);

        var done = menu.sceneDoneMenu = Panel("sceneDoneMenu", canvas, "Scene done!", "Continue");
        menu.pointsWonDisplay = UI<Text>("pointsWonDisplay", done.transform);
        menu.pointsUntiNextStarDisplay = UI<Text>("pointsUntiNextStarDisplay", done.transform);
        menu.sceneDoneMenuTotalCoinsDisplay = UI<Text>("sceneDoneMenuTotalCoinsDisplay", done.transform);
        menu.stars = new StarControl[3];
        // Star i needs 100000 * (i + 1) points, so 100000, 200000 and 300000, each with diff
        // 100000.
        for (int i = 0; i < 3; i++)
        {
            var star = menu.stars[i] = Picture("Star" + i, done.transform, menu.starSprite).gameObject.AddComponent<StarControl>();
            star.fill = Picture("Fill", star.transform, Blank("StarFill"));
            star.diff = 100000;
            star.pointsReq = 100000 * (i + 1);
            // Links each star to the next once it exists: star 0 to star 1, star 1 to star 2; star
            // 2 gets no next.
            if (i > 0) menu.stars[i - 1].nextStar = star;
        }

        var tablet = menu.tabletMenu = Panel("tabletMenu", canvas, "Tablet");
        menu.evidenceDisplays = new Image[3];
        menu.evidenceNames = new Text[3];
        menu.checkMarks = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            // Three holders at local x -5, -2.5 and 0, as many as the longest evidence list, which
            // has three entries.
            var holder = UI("EvidenceHolder" + i, tablet.transform, -5 + 2.5f * i, 0);
            menu.evidenceDisplays[i] = UI<Image>("evidenceDisplay" + i, holder.transform);
            // DragScript and a Button share the object with each evidence Image.
            menu.evidenceDisplays[i].gameObject.AddComponent<DragScript>();
            menu.evidenceDisplays[i].gameObject.AddComponent<Button>();
            menu.evidenceNames[i] = UI<Text>("evidenceName" + i, holder.transform, 0, -1);
            menu.checkMarks[i] = UI<Image>("checkMark" + i, holder.transform, 0.6f, 0.6f);
        }
        // LabRef and WitnessRef are labelled panels placed at (4, 2) and (4, -2) on the tablet.
        menu.labRef = Panel("LabRef", tablet.transform, "Lab").transform;
        menu.labRef.localPosition = new Vector3(4, 2, 0);
        menu.witnessRef = Panel("WitnessRef", tablet.transform, "Interrogation").transform;
        menu.witnessRef.localPosition = new Vector3(4, -2, 0);
        menu.totalStarsDisplay = UI<Text>("totalStarsDisplay", tablet.transform);
        menu.continueButton = Label("continueButton", tablet.transform, "Continue");
        menu.noEnoughtStarsMenu = Panel("noEnoughtStarsMenu", canvas, "Not enough stars! Play the scene again to earn one.");
        menu.noEnoughtStarsMenu.SetActive(false);
        menu.newWitnessString = "NewWitness";

        // The analysis menu's root is itself an Image; it and its talk holder are hidden only
        // after all their children are built.
        var analysis = menu.analysisMenu = UI<Image>("analysisMenu", canvas).gameObject;
        menu.blackBg = Picture("blackBg", analysis.transform, Blank("Black", 1280, 720)).gameObject;
        var analysisHolder = menu.analysisHolder = Panel("analysisHolder", analysis.transform, "Finish now");
        menu.evidenceNameDisplay = UI<Text>("evidenceNameDisplay", analysisHolder.transform);
        menu.evidenceDisplay = UI<Image>("evidenceDisplay", analysisHolder.transform);
        menu.analysisTypeDisplay = UI<Text>("analysisTypeDisplay", analysisHolder.transform);
        menu.timerDisplay = UI<Text>("timerDisplay", analysisHolder.transform);
        menu.priceDisplay = UI<Text>("priceDisplay", analysisHolder.transform);
        menu.analysisMenuCoinDisplay = UI<Text>("analysisMenuCoinDisplay", analysisHolder.transform);
        var talk = menu.afterAnalysisHolder = UI("afterAnalysisHolder", analysis.transform);
        menu.charDisplay = UI<Image>("charDisplay", talk.transform);
        menu.afterAnalysisText = UI<Text>("afterAnalysisText", talk.transform);
        menu.tapToContinueAfterTalk = Label("tapToContinueAfterTalk", talk.transform, "Tap to continue");
        talk.SetActive(false);
        analysis.SetActive(false);

        var arrest = menu.arrestMenu = Panel("arrestMenu", canvas, "Who is guilty?");
        // Three arrest slots, each a holder with a Display image and a Name text.
        menu.arrestEvidenceHolders = new GameObject[3];
        menu.arrestMenuEvidenceDisplays = new Image[3];
        menu.arrestMenuEvidenceNameDisplays = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            menu.arrestEvidenceHolders[i] = UI("ArrestEvidence" + i, arrest.transform);
            menu.arrestMenuEvidenceDisplays[i] = UI<Image>("Display", menu.arrestEvidenceHolders[i].transform);
            menu.arrestMenuEvidenceNameDisplays[i] = UI<Text>("Name", menu.arrestEvidenceHolders[i].transform);
        }
        menu.suspect0Display = UI<Image>("suspect0Display", arrest.transform);
        menu.suspect0NameDisplay = UI<Text>("suspect0NameDisplay", arrest.transform);
        menu.suspect1Display = UI<Image>("suspect1Display", arrest.transform);
        menu.suspect1NameDisplay = UI<Text>("suspect1NameDisplay", arrest.transform);
        menu.afterArrestPanel = UI("afterArrestPanel", arrest.transform);
        menu.suspectArrestTextDisplay = UI<Text>("suspectArrestTextDisplay", menu.afterArrestPanel.transform);
        menu.afterArrestPanel.SetActive(false);
        // These three fields receive keys, not display text.
        menu.rightPersonArrestedString = "RightPersonArrested";
        menu.wrongPersonArrestedString = "WrongPersonArrested";
        menu.afterArrestString = "AfterArrest";

        // The chained assignment hands the same shop panel to MainMenuCotrol and ScenesControl.
        var shop = menu.shopPanel = scenes.shopPanel = Panel("shopPanel", canvas, "Coin shop", "Restore purchases");
        // PrikazijLocCenu gets five Text fields, price1 to price5, placed on the shop panel.
        var prices = shop.AddComponent<PrikazijLocCenu>();
        prices.text1 = UI<Text>("price1", shop.transform);
        prices.text2 = UI<Text>("price2", shop.transform);
        prices.text3 = UI<Text>("price3", shop.transform);
        prices.text4 = UI<Text>("price4", shop.transform);
        prices.text5 = UI<Text>("price5", shop.transform);
        menu.watchVideoShopButton = Label("watchVideoShopButton", shop.transform, "Watch a video for 90 coins");
        menu.hintShopPanel = Panel("hintShopPanel", canvas, "Buy hints", "1 hint", "2 hints", "3 hints", "5 hints");

        // Four outcome panels sit under one holder, each with its own message label; the purchase
        // and hint panels also carry an amount text.
        var purchase = menu.afterPurchaseMenu = UI("afterPurchaseMenu", canvas);
        menu.afterPurchaseCharDisplay = UI<Image>("afterPurchaseCharDisplay", purchase.transform);
        menu.purchaseCompleted = Panel("purchaseCompleted", purchase.transform, "Purchase completed!");
        menu.amountBoughtDisplay = UI<Text>("amountBoughtDisplay", menu.purchaseCompleted.transform);
        menu.videoCompleted = Panel("videoCompleted", purchase.transform, "Video watched! You got 90 coins.");
        menu.purchaseOrVideoFailed = Panel("purchaseOrVideoFailed", purchase.transform, "Purchase failed.");
        menu.hintsBought = Panel("hintsBought", purchase.transform, "Hints bought!");
        menu.hintsBoughtDisplay = UI<Text>("hintsBoughtDisplay", menu.hintsBought.transform);

        var daily = menu.dailyRewardPanel = Panel("dailyRewardPanel", canvas, "Daily reward", "Collect");
        var reward = daily.AddComponent<DailyChallangeScript>();
        reward.rewardDisplay = UI<Text>("rewardDisplay", daily.transform);
        reward.rewardImgDisplay = UI<Image>("rewardImgDisplay", daily.transform);
        // Seven values, one per day index 0 to 6; the arrays below are sized to match.
        reward.rewards = new[] { 1, 50, 2, 100, 3, 150, 300 };
        reward.rewardDisplays = new Image[7];
        reward.checkmarks = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            // Values under 5 get the Hints sprite and the rest Coins: days 0, 2 and 4 (1, 2, 3)
            // show hints, days 1, 3, 5 and 6 (50, 100, 150, 300) coins.
            reward.rewardDisplays[i] = Picture("Day" + i, daily.transform, Blank(reward.rewards[i] < 5 ? "Hints" : "Coins"));
            // Each day gets a child named Collected using the shared check-mark sprite.
            reward.checkmarks[i] = Picture("Collected", reward.rewardDisplays[i].transform, menu.checkMarkSprite).gameObject;
        }
        daily.SetActive(false);

        // Built under Prefabs, so it stays inactive; it receives three intro keys plus the tablet
        // and witness keys.
        var intro = UI("IntroMenu", prefabs).AddComponent<IntroMenuScript>();
        intro.introTextDisplay = UI<Text>("introTextDisplay", intro.transform);
        intro.tapToContinue = Label("tapToContinue", intro.transform, "Tap to continue");
        intro.texts = new[] { "Intro0", "Intro1", "Intro2" };
        intro.tabletText = "TabletTutorial";
        intro.newWitnessText = "NewWitness";
        menu.introMenuPrefab = intro.gameObject;
        // Both tutorials carry IntroMenuScript too, with none of its fields set.
        menu.zoomTutorialPrefab = Panel("ZoomTutorial", prefabs, "ZoomTutorial");
        menu.zoomTutorialPrefab.AddComponent<IntroMenuScript>();
        menu.dragTutorialPrefab = Panel("DragTutorial", prefabs, "DragTutorial");
        menu.dragTutorialPrefab.AddComponent<IntroMenuScript>();

        // Built last, so it is the canvas's final child and is drawn over every menu before it.
        menu.splash = Picture("splash", canvas, Blank("Logo", 1280, 720)).gameObject;
        // Both components must share this object, since SplashAnimation finds SplashAudioTrigger
        // with GetComponent.
        menu.splash.AddComponent<SplashAudioTrigger>();
        menu.splash.AddComponent<SplashAnimation>();
    }

    /// <summary>
    /// One scene under Prefabs: a 9×6 unit backdrop sprite, a SceneData filled from the arguments,
    /// and a BoxCollider item for each collectable and each evidence.
    /// </summary>
    static GameObject CrimeScene(Transform prefabs, int id, string intro, string items, (string name, int price, string lines)[] evidences, string guilty, string innocent)
    {
        var root = new GameObject("CrimeScene" + id, typeof(SpriteRenderer));
        root.transform.SetParent(prefabs);
        root.GetComponent<SpriteRenderer>().sprite = Blank("CrimeScene" + id, 900, 600);
        var data = root.AddComponent<SceneData>();
        data.sceneID = id.ToString();
        data.sceneIntroduction = intro;
        // Every scene uses the MainMenu music.
        data.myBgMusic = BgMusicEnum.MainMenu;
        // A 3×3 puzzle.
        data.puzzleWidth = data.puzzleHeight = 3;
        // The background item sits at z 1, behind the items at z 0, with a collider over the whole
        // 9×6 area; it is not added to collectableItems.
        Item("SceneBackground", root.transform, new Vector3(0, 0, 1), new Vector3(9, 6, 0.1f));
        // Five per row with integer division: x = -3.6 + 1.8 * (i % 5), y = 2 - 1.6 * (i / 5), so
        // item 7, Mug in the first scene, lands in column 2 of row 1 at (0, 0.4).
        data.collectableItems = items.Split(' ').Select((name, i) => Item(name, root.transform, new Vector3(-3.6f + 1.8f * (i % 5), 2 - 1.6f * (i / 5), 0), new Vector3(0.8f, 0.8f, 0.1f))).ToList();
        // Evidences line the bottom at y -2.5 and x -3, 0, 3 for indices 0 to 2; the lines key
        // yields two entries, KnifeAnalysed0 and KnifeAnalysed1 for the Knife.
        data.mainEvidences = evidences.Select((e, i) => new MainEvidence
        {
            evidence = Item(e.name, root.transform, new Vector3(-3 + 3 * i, -2.5f, 0), new Vector3(0.8f, 0.8f, 0.1f)),
            analysisPrice = e.price,
            onAnalysed = new[] { e.lines + "0", e.lines + "1" },
        }).ToList();
        // The guilty suspect comes first; the second leaves isGuilty unset, so it keeps its
        // default.
        data.suspects = new[] { new Suspect { name = guilty, isGuilty = true, icon = Blank(guilty) }, new Suspect { name = innocent, icon = Blank(innocent) } };
        return root;
    }

    /// <summary>
    /// The sprite is the size in units times 100 pixels, truncated, so 0.8 gives 80×80 and 9×6
    /// gives 900×600; the BoxCollider takes the same size, 0.1 deep.
    /// </summary>
    static BoxCollider Item(string name, Transform parent, Vector3 position, Vector3 size)
    {
        var item = new GameObject(name, typeof(SpriteRenderer));
        item.transform.SetParent(parent);
        // localPosition is set after parenting, so positions are relative to the scene root.
        item.transform.localPosition = position;
        item.GetComponent<SpriteRenderer>().sprite = Blank(name, (int)(size.x * 100), (int)(size.y * 100));
        var box = item.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }
}

/// <summary>The host's part: the splash's animation, whose events call the logo sound, then ShowIntroStoryAtStart.</summary>
public class SplashAnimation : MonoBehaviour
{
    void Start()
    {
        // 1 s to the logo sound and 1.5 s more to the intro story, 2.5 s in all.
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        yield return new WaitForSeconds(1);
        GetComponent<SplashAudioTrigger>().PlayLogoInSound();
        yield return new WaitForSeconds(1.5f);
        MainMenuCotrol.Instance.ShowIntroStoryAtStart();
    }
}
