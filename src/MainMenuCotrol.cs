/*
 * Runs the game's menus and saved progress. Start loads hints, coins and the music setting from
 * PlayerPrefs and shows scene selection. Picking a scene either instantiates its prefab and hands
 * it to ScenesControl, or opens the tablet menu once the first evidence is found. The tablet,
 * timed analysis and arrest flows all read currentActiveSceneData and PlayerPrefs keys built from
 * the scene ID and evidence names. A per-scene "phase" counter advances as each analysis finishes,
 * and the analysis end time is stored as wall-clock time so it keeps running across sessions.
 * GoHome tears down the live scene and panels and returns to selection.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuCotrol : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static MainMenuCotrol Instance;

	/// <summary>
	/// True while a scene prefab is being played: set by SelectScene and ContinueFromTabletMenu,
	/// cleared by Start and GoHome.
	/// </summary>
	public static bool gameOn;

	/// <summary>
	/// Static index into scenePrefabs, written by SelectScene and read by ContinueFromTabletMenu
	/// and FinishScene.
	/// </summary>
	private static int currentScene;

	public GameObject[] scenePrefabs;

	/// <summary>
	/// The live instance of the scene prefab; it is destroyed before a new one is made and whenever
	/// the player leaves the scene.
	/// </summary>
	private GameObject currentActiveScene;

	[Header("Scene Selection Menu")]
	public Color disabledColor = default(Color);

	/// <summary>
	/// UnlockScenes expects three children on every button: child 0 is shown on locked buttons,
	/// child 1 only on the button after the last finished scene, and child 2 holds one mark per
	/// phase.
	/// </summary>
	public Image[] sceneButtons;

	public GameObject sceneSelectionMenu;

	[Header("Game Menu")]
	public GameObject gameMenu;

	private ScenesControl sceneControl;

	public GameObject sceneIntroMenu;

	public Text sceneIntroTextDisplay;

	public GameObject newClueFoundText;

	public Image newClueDisplay;

	public GameObject tapToContinueGo;

	public GameObject policeCarHolder;

	public GameObject puzzleMenu;

	public Text hintsDisplay;

	public Text gameMenuTotalCoinsDisplay;

	public GameObject zoomTutorialPrefab;

	[HideInInspector]
	public GameObject newZoomTutorial;

	public Text puzzleHintDisplay;

	[Header("Scene Done Menu")]
	public GameObject sceneDoneMenu;

	public Text pointsWonDisplay;

	public Text pointsUntiNextStarDisplay;

	/// <summary>
	/// Needs at least as many entries as the current scene has main evidences, because
	/// ShowSceneDoneMenu enables one star per evidence.
	/// </summary>
	public StarControl[] stars;

	public Text sceneDoneMenuTotalCoinsDisplay;

	[Header("Tablet Menu")]
	public GameObject tabletMenu;

	/// <summary>
	/// evidenceDisplays, evidenceNames and checkMarks are parallel arrays indexed by evidence
	/// position, and each must be at least as long as mainEvidences.
	/// </summary>
	public Image[] evidenceDisplays;

	public Text[] evidenceNames;

	public Image[] checkMarks;

	public Sprite checkMarkSprite;

	public Sprite starSprite;

	public Transform labRef;

	public Transform witnessRef;

	public Text totalStarsDisplay;

	public GameObject noEnoughtStarsMenu;

	public string newWitnessString;

	public GameObject dragTutorialPrefab;

	private GameObject newDragTutorial;

	[Header("Arrest Menu")]
	public GameObject arrestMenu;

	/// <summary>
	/// Parallel with arrestMenuEvidenceDisplays and arrestMenuEvidenceNameDisplays, one slot per
	/// main evidence.
	/// </summary>
	public GameObject[] arrestEvidenceHolders;

	public Image[] arrestMenuEvidenceDisplays;

	public Text[] arrestMenuEvidenceNameDisplays;

	public Image suspect0Display;

	public Text suspect0NameDisplay;

	public Image suspect1Display;

	public Text suspect1NameDisplay;

	public GameObject afterArrestPanel;

	public Text suspectArrestTextDisplay;

	public string rightPersonArrestedString;

	public string wrongPersonArrestedString;

	public string afterArrestString;

	[Header("Analyse Menu")]
	public GameObject analysisMenu;

	public Text evidenceNameDisplay;

	public Image evidenceDisplay;

	public Text analysisTypeDisplay;

	public Text timerDisplay;

	public Text priceDisplay;

	public Sprite officeSprite;

	public Sprite labSprite;

	public GameObject continueButton;

	public GameObject analysisHolder;

	public GameObject afterAnalysisHolder;

	public Text afterAnalysisText;

	/// <summary>
	/// Written by ShowPostAnalysisText and TalkAboutEvidence, then read by both talk steps to pick
	/// the dialogue lines.
	/// </summary>
	private MainEvidence evidenceToTalkAbout;

	public GameObject tapToContinueAfterTalk;

	public Image charDisplay;

	public Sprite detectiveChar;

	public Sprite labChar;

	public GameObject blackBg;

	public Text analysisMenuCoinDisplay;

	[Header("After Purchase Complete Menu")]
	public Image afterPurchaseCharDisplay;

	public GameObject afterPurchaseMenu;

	public GameObject purchaseCompleted;

	public Text amountBoughtDisplay;

	public GameObject videoCompleted;

	public GameObject purchaseOrVideoFailed;

	public GameObject shopPanel;

	public GameObject hintShopPanel;

	public GameObject watchVideoShopButton;

	public GameObject hintsBought;

	public Text hintsBoughtDisplay;

	[Header("Settings Menu")]
	public GameObject settingsMenu;

	public Image musicOnOffDisplay;

	public Sprite musicOnSprite;

	public Sprite musicOffSprite;

	[Header("Exit Menu")]
	public GameObject exitMenu;

	[Header("Rate Menu")]
	public GameObject rateMenu;

	[Header("Intro Menu")]
	public GameObject splash;

	public GameObject introMenuPrefab;

	/// <summary>
	/// Mirrored to the "numberOfHints" key every time it changes.
	/// </summary>
	public static int numberOfHints;

	/// <summary>
	/// Mirrored to the "totalCoins" key through AddCoins and RemoveCoins.
	/// </summary>
	public static int totalCoins;

	public GameObject resetProgressPanel;

	public GameObject dailyRewardPanel;

	private TimeSpan timeSpan;

	private GameObject tmpIntroObj;

	public static bool isIntroActive;

	/// <summary>
	/// A single cached yield instruction created in Start; AnimateText yields it twice per
	/// character.
	/// </summary>
	private static WaitForEndOfFrame oneFrame;

	public static bool isCarAnimOn;

	public static bool textAnimOn;

	/// <summary>
	/// Points total shown on the scene done menu: reset to 0 by ShowSceneDoneMenu and raised by
	/// 1000 on each RefreshPointsUntilNextStarDisplay call.
	/// </summary>
	private int counter;

	public static int pointsUntilNextStar;

	/// <summary>
	/// SelectScene takes this from the prefab rather than the live instance, and most tablet,
	/// analysis and arrest methods index into it.
	/// </summary>
	private SceneData currentActiveSceneData;

	public static int coins;

	private static TimeSpan timer;

	private static TimeSpan oneSecond;

	/// <summary>
	/// End of the running analysis, kept as a DateTime.ToBinary string under "analisysFinishTime"
	/// so it survives a restart.
	/// </summary>
	private static DateTime finishTime;

	/// <summary>
	/// Set by ShowAnalysisMenu from the analysed evidence's analysisPrice; FinishAnalysisWithCoins
	/// charges it.
	/// </summary>
	private int priceToFinishAnalysis;

	/// <summary>
	/// Lets TalkAboutEvidenece1 show the second line once; the next tap after that returns to the
	/// tablet.
	/// </summary>
	private bool finishedSecondTalk;

	/// <summary>
	/// Starts at 0 for each instance; FinishSceneBruteForce completes this index and then moves it
	/// forward by one.
	/// </summary>
	private int nextSceneToFinish;

	/// <summary>
	/// True only after the guilty suspect was picked; DoArrest branches on it.
	/// </summary>
	private bool isArrest;

	/// <summary>
	/// Splits the post-arrest taps: the first shows afterArrestString, the second goes home.
	/// </summary>
	private bool shownLetsGoToTownText;

	/// <summary>
	/// TextManager is initialised here, ahead of any Start, so later GetText calls find it ready.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		AdManager.HideBanner();
		sceneSelectionMenu.SetActive(value: false);
		TextManager.Init();
	}

	private void Start()
	{
		oneFrame = new WaitForEndOfFrame();
		UnlockScenes();
		gameOn = false;
		sceneSelectionMenu.SetActive(value: true);
		gameMenu.SetActive(value: false);
		sceneDoneMenu.SetActive(value: false);
		sceneIntroMenu.SetActive(value: false);
		tapToContinueGo.SetActive(value: false);
		policeCarHolder.SetActive(value: false);
		tabletMenu.SetActive(value: false);
		puzzleMenu.SetActive(value: false);
		arrestMenu.SetActive(value: false);
		shopPanel.SetActive(value: false);
		hintShopPanel.SetActive(value: false);
		afterPurchaseMenu.SetActive(value: false);
		exitMenu.SetActive(value: false);
		rateMenu.SetActive(value: false);
		splash.SetActive(value: true);
		resetProgressPanel.SetActive(value: false);
		sceneControl = gameMenu.GetComponent<ScenesControl>();
		// On first run the player is seeded with 5 hints and 200 coins; later runs load the saved
		// values.
		if (!PlayerPrefs.HasKey("numberOfHints"))
		{
			PlayerPrefs.SetInt("numberOfHints", 5);
			numberOfHints = 5;
		}
		else
		{
			numberOfHints = PlayerPrefs.GetInt("numberOfHints");
		}
		if (!PlayerPrefs.HasKey("totalCoins"))
		{
			PlayerPrefs.SetInt("totalCoins", 200);
			totalCoins = 200;
		}
		else
		{
			totalCoins = PlayerPrefs.GetInt("totalCoins");
		}
		// A "musicOn" value of 0, which is also the value when the key is missing, means audio is
		// on; 1 means muted.
		if (PlayerPrefs.GetInt("musicOn") == 0)
		{
			musicOnOffDisplay.sprite = musicOnSprite;
			AudioManager.Instance.EnableAudio();
		}
		else
		{
			musicOnOffDisplay.sprite = musicOffSprite;
			AudioManager.Instance.MuteAudio();
		}
		RefreshCoinsDisplays();
		AudioManager.Instance.PlayMyAudio(BgMusicEnum.MainMenu);
		sceneSelectionMenu.SetActive(value: true);
	}

	/// <summary>
	/// Destroys the splash. On the very first run it plays the intro tutorial and returns before
	/// the banner and the launch counter. Otherwise "noOfStarts" cycles: a stored 0, 1 or 2 shows
	/// the daily reward and is incremented. At 3 it shows the rate prompt, unless "rated" is set,
	/// and resets to 0. For example, a stored 2 shows the reward and saves 3, and the next launch
	/// prompts for a rating and saves 0.
	/// </summary>
	public void ShowIntroStoryAtStart()
	{
		if (splash != null)
		{
			UnityEngine.Object.Destroy(splash);
		}
		if (!PlayerPrefs.HasKey("firstStartEver"))
		{
			ShowIntroTutorial();
			return;
		}
		AdManager.ShowBanner();
		int starts = PlayerPrefs.GetInt("noOfStarts");
		if (starts >= 3)
		{
			if (PlayerPrefs.GetInt("rated") == 0)
			{
				rateMenu.SetActive(value: true);
				dailyRewardPanel.SetActive(value: false);
			}
			starts = 0;
		}
		else
		{
			dailyRewardPanel.SetActive(value: true);
			starts++;
		}
		PlayerPrefs.SetInt("noOfStarts", starts);
		PlayerPrefs.Save();
	}

	public void ShowBanner()
	{
		AdManager.ShowBanner();
	}

	public void HideBanner()
	{
		AdManager.HideBanner();
	}

	/// <summary>
	/// Instantiates the intro prefab under this canvas object and zeroes the offsets so the
	/// RectTransform stretches over its parent. The tablet and witness variants below use the same
	/// setup and differ only in the IntroMenuScript routine they run. tmpIntroObj is kept so Escape
	/// can destroy the overlay.
	/// </summary>
	public void ShowIntroTutorial()
	{
		tmpIntroObj = UnityEngine.Object.Instantiate(introMenuPrefab);
		tmpIntroObj.transform.SetParent(base.transform);
		tmpIntroObj.transform.localScale = Vector3.one;
		tmpIntroObj.transform.localPosition = Vector3.zero;
		RectTransform rectTransform = tmpIntroObj.GetComponent<RectTransform>();
		rectTransform.offsetMax = new Vector2(0f, 0f);
		rectTransform.offsetMin = new Vector2(0f, 0f);
		tmpIntroObj.GetComponent<IntroMenuScript>().DoIntroScene();
	}

	public void ShowTabletTutorial()
	{
		tmpIntroObj = UnityEngine.Object.Instantiate(introMenuPrefab);
		tmpIntroObj.transform.SetParent(base.transform);
		tmpIntroObj.transform.localScale = Vector3.one;
		tmpIntroObj.transform.localPosition = Vector3.zero;
		RectTransform rectTransform = tmpIntroObj.GetComponent<RectTransform>();
		rectTransform.offsetMax = new Vector2(0f, 0f);
		rectTransform.offsetMin = new Vector2(0f, 0f);
		tmpIntroObj.GetComponent<IntroMenuScript>().DoTabletText();
	}

	public void TalkAboutNewWitness()
	{
		tmpIntroObj = UnityEngine.Object.Instantiate(introMenuPrefab);
		tmpIntroObj.transform.SetParent(base.transform);
		tmpIntroObj.transform.localScale = Vector3.one;
		tmpIntroObj.transform.localPosition = Vector3.zero;
		RectTransform rectTransform = tmpIntroObj.GetComponent<RectTransform>();
		rectTransform.offsetMax = new Vector2(0f, 0f);
		rectTransform.offsetMin = new Vector2(0f, 0f);
		tmpIntroObj.GetComponent<IntroMenuScript>().DoNewWitnessText();
	}

	/// <summary>
	/// Same stretch-to-fill setup without a script call; the instance is kept in newZoomTutorial so
	/// Escape can destroy it.
	/// </summary>
	public void ShowZoomTutorial()
	{
		newZoomTutorial = UnityEngine.Object.Instantiate(zoomTutorialPrefab);
		newZoomTutorial.transform.SetParent(base.transform);
		newZoomTutorial.transform.localScale = Vector3.one;
		newZoomTutorial.transform.localPosition = Vector3.zero;
		RectTransform rectTransform = newZoomTutorial.GetComponent<RectTransform>();
		rectTransform.offsetMax = new Vector2(0f, 0f);
		rectTransform.offsetMin = new Vector2(0f, 0f);
	}

	/// <summary>
	/// The offsets are not reset here, so the drag tutorial keeps the rect size set in its prefab.
	/// </summary>
	public void ShowDragTutorial()
	{
		newDragTutorial = UnityEngine.Object.Instantiate(dragTutorialPrefab);
		newDragTutorial.transform.SetParent(base.transform);
		newDragTutorial.transform.localScale = Vector3.one;
		newDragTutorial.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Wipes every PlayerPrefs key but carries over four values: hints, coins, the rated flag and
	/// the language. It then reloads build index 0.
	/// </summary>
	public void RESETPROGRESS()
	{
		int savedHints = PlayerPrefs.GetInt("numberOfHints");
		int savedCoins = PlayerPrefs.GetInt("totalCoins");
		int savedRated = PlayerPrefs.GetInt("rated");
		string savedLanguage = PlayerPrefs.GetString("UsedLanguage");
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("numberOfHints", savedHints);
		PlayerPrefs.SetInt("totalCoins", savedCoins);
		PlayerPrefs.SetInt("rated", savedRated);
		PlayerPrefs.SetString("UsedLanguage", savedLanguage);
		PlayerPrefs.Save();
		SceneManager.LoadScene(0);
		settingsMenu.SetActive(value: false);
		resetProgressPanel.SetActive(value: false);
		TextManager.InitAfterResetProgress(savedLanguage);
	}

	public void DontRESETPROGRESS()
	{
		resetProgressPanel.SetActive(value: false);
	}

	/// <summary>
	/// A 1 under the last evidence's name plus "Analysed" means the case is ready for the arrest
	/// menu. Otherwise the scene data is reloaded from the prefab and the scene is instantiated
	/// again at the origin so the player can keep searching.
	/// </summary>
	public void ContinueFromTabletMenu()
	{
		if (PlayerPrefs.GetInt(currentActiveSceneData.mainEvidences[currentActiveSceneData.mainEvidences.Count - 1].evidence.name + "Analysed") == 1)
		{
			tabletMenu.SetActive(value: false);
			ShowArrestMenu();
			return;
		}
		currentActiveSceneData = scenePrefabs[currentScene].GetComponent<SceneData>();
		tabletMenu.SetActive(value: false);
		noEnoughtStarsMenu.SetActive(value: false);
		gameOn = true;
		if (currentActiveScene != null)
		{
			UnityEngine.Object.Destroy(currentActiveScene);
		}
		gameMenu.SetActive(value: true);
		isIntroActive = false;
		currentActiveScene = UnityEngine.Object.Instantiate(scenePrefabs[currentScene], Vector3.zero, Quaternion.identity);
		sceneControl.InitScene(currentActiveScene.GetComponent<SceneData>());
	}

	public void SelectScene(int id)
	{
		currentScene = id;
		currentActiveSceneData = scenePrefabs[id].GetComponent<SceneData>();
		// A 1 under the scene ID plus the first evidence's name means that evidence was found, so
		// the scene opens on the tablet instead of restarting the search. A first visit
		// instantiates the prefab at its own position.
		if (PlayerPrefs.GetInt(currentActiveSceneData.sceneID + currentActiveSceneData.mainEvidences[0].evidence.name) == 1)
		{
			Debug.Log("PASS1");
			ShowTabletMenu();
		}
		else
		{
			Debug.Log("PASS2");
			gameOn = true;
			if (currentActiveScene != null)
			{
				UnityEngine.Object.Destroy(currentActiveScene);
			}
			tabletMenu.SetActive(value: false);
			gameMenu.SetActive(value: true);
			isIntroActive = false;
			currentActiveScene = UnityEngine.Object.Instantiate(scenePrefabs[id], scenePrefabs[id].transform.position, Quaternion.identity);
			sceneControl.InitScene(currentActiveScene.GetComponent<SceneData>());
		}
		AdManager.HideBanner();
	}

	public void DeactivateMainMenu()
	{
		sceneSelectionMenu.SetActive(value: false);
		sceneDoneMenu.SetActive(value: false);
	}

	/// <summary>
	/// Ignored while a hint is already running. It spends and saves one hint; with none left it
	/// opens the hint shop.
	/// </summary>
	public void UseHintGame()
	{
		if (ScenesControl.hintActive)
		{
			return;
		}
		AdManager.CheckIfVideoAvailable();
		if (numberOfHints > 0)
		{
			numberOfHints--;
			PlayerPrefs.SetInt("numberOfHints", numberOfHints);
			hintsDisplay.text = numberOfHints.ToString();
			sceneControl.UseHint();
			AdManager.FlurrySingle("UsedHintGame");
			return;
		}
		Debug.Log("NO ENOUGH HINTS");
		hintShopPanel.SetActive(value: true);
	}

	/// <summary>
	/// Price table: option 0 gives 1 hint for 30 coins, 1 gives 2 for 50, 2 gives 3 for 70, and 3
	/// gives 5 for 120. For example, with 100 coins option 2 leaves 30 coins and adds 3 hints. If
	/// the player can't afford it, the coin shop opens instead.
	/// </summary>
	public void BuyHints(int purchase)
	{
		int hints = 0;
		int price = 0;
		switch (purchase)
		{
		case 0:
			hints = 1;
			price = 30;
			break;
		case 1:
			hints = 2;
			price = 50;
			break;
		case 2:
			hints = 3;
			price = 70;
			break;
		case 3:
			hints = 5;
			price = 120;
			break;
		}
		if (totalCoins >= price)
		{
			RemoveCoins(price);
			numberOfHints += hints;
			PlayerPrefs.SetInt("numberOfHints", numberOfHints);
			hintsDisplay.text = numberOfHints.ToString();
			puzzleHintDisplay.text = numberOfHints.ToString();
			AwardAfterVideoOrPurchase(CoinAwardEnum.HintsBought, hints);
			RefreshCoinsDisplays();
		}
		else
		{
			ShowShopPanel();
		}
	}

	public void AddHintsForDailyReward(int amount)
	{
		numberOfHints += amount;
		PlayerPrefs.SetInt("numberOfHints", numberOfHints);
		hintsDisplay.text = numberOfHints.ToString();
		puzzleHintDisplay.text = numberOfHints.ToString();
	}

	/// <summary>
	/// The tap prompt stays hidden until AnimateText finishes revealing the intro.
	/// </summary>
	public void ShowSceneIntro(string intro)
	{
		sceneIntroTextDisplay.text = string.Empty;
		sceneIntroTextDisplay.gameObject.SetActive(value: true);
		newClueFoundText.SetActive(value: false);
		newClueDisplay.gameObject.SetActive(value: false);
		isIntroActive = true;
		isCarAnimOn = false;
		sceneIntroMenu.SetActive(value: true);
		tapToContinueGo.SetActive(value: false);
		StartCoroutine(AnimateText(sceneIntroTextDisplay, intro));
	}

	/// <summary>
	/// ContinueAfterIntro checks whether newClueDisplay is active to tell a found-clue overlay from
	/// the scene intro.
	/// </summary>
	public void NewMainEvidenceFound(Sprite evidence)
	{
		sceneIntroTextDisplay.gameObject.SetActive(value: false);
		newClueDisplay.sprite = evidence;
		newClueDisplay.gameObject.SetActive(value: true);
		newClueFoundText.SetActive(value: true);
		sceneIntroMenu.SetActive(value: true);
		tapToContinueGo.SetActive(value: true);
	}

	public void HideSceneIntroMenu()
	{
		sceneIntroMenu.SetActive(value: false);
		isIntroActive = false;
	}

	public void AnimateTextWrapper(Text textComponent, string text)
	{
		StartCoroutine(AnimateText(textComponent, text));
	}

	/// <summary>
	/// For non-Arabic text, one character is appended every two end-of-frame yields, so a
	/// 30-character line takes 60 frames. The loop stops early if the Text component is destroyed.
	/// Arabic text is assigned whole with no reveal. Both tap prompts are shown at the end,
	/// whichever Text was animated, and textAnimOn is true only during the reveal.
	/// </summary>
	private IEnumerator AnimateText(Text text, string s)
	{
		if (!TextManager.isArabic)
		{
			textAnimOn = true;
			int charC = s.Length;
			int charIndex = 0;
			text.text = string.Empty;
			while (charIndex < charC && text != null)
			{
				text.text += s[charIndex];
				charIndex++;
				yield return oneFrame;
				yield return oneFrame;
			}
			tapToContinueGo.SetActive(value: true);
			tapToContinueAfterTalk.SetActive(value: true);
			textAnimOn = false;
		}
		else
		{
			tapToContinueGo.SetActive(value: true);
			tapToContinueAfterTalk.SetActive(value: true);
			text.text = s;
		}
	}

	/// <summary>
	/// The holder stays visible, and isCarAnimOn true, until HidePoliceCarHolder runs 3.2 seconds
	/// later. Invoke finds that method by its name string, so the string must match the method
	/// name.
	/// </summary>
	public void ShowPoliceCarAnim()
	{
		AudioManager.Instance.PlayMyAudio(BgMusicEnum.CarSiren);
		isCarAnimOn = true;
		policeCarHolder.SetActive(value: true);
		Invoke("HidePoliceCarHolder", 3.2f);
	}

	private void HidePoliceCarHolder()
	{
		policeCarHolder.SetActive(value: false);
		isCarAnimOn = false;
	}

	/// <summary>
	/// Escape is ignored while any blocking overlay is up. Otherwise the chain closes one item in a
	/// fixed priority order, and the first match wins: with both the shop and settings open, the
	/// shop closes first. Leaving the daily reward by Escape still collects the reward. On scene
	/// selection with nothing else open it opens the exit menu. The click sound plays on every
	/// Escape that passes the guard, even if no branch matched.
	/// </summary>
	private void Update()
	{
		if (sceneIntroMenu.activeSelf || policeCarHolder.activeSelf || afterPurchaseMenu.activeSelf || afterArrestPanel.activeSelf || afterAnalysisHolder.activeSelf)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (dailyRewardPanel != null && dailyRewardPanel.activeSelf)
			{
				dailyRewardPanel.GetComponent<DailyChallangeScript>().CollectReward();
				UnityEngine.Object.Destroy(dailyRewardPanel);
			}
			else if (resetProgressPanel.activeSelf)
			{
				resetProgressPanel.SetActive(value: false);
			}
			else if (splash != null)
			{
				UnityEngine.Object.Destroy(splash);
			}
			else if (newZoomTutorial != null)
			{
				UnityEngine.Object.Destroy(newZoomTutorial);
			}
			else if (tmpIntroObj != null)
			{
				UnityEngine.Object.Destroy(tmpIntroObj);
			}
			else if (shopPanel.activeSelf)
			{
				shopPanel.SetActive(value: false);
			}
			else if (hintShopPanel.activeSelf)
			{
				hintShopPanel.SetActive(value: false);
			}
			else if (settingsMenu.activeSelf)
			{
				settingsMenu.SetActive(value: false);
				sceneSelectionMenu.GetComponent<ScrollRect>().enabled = true;
				AdManager.ShowBanner();
			}
			else if (tabletMenu.activeSelf)
			{
				GoHome();
			}
			else if (analysisMenu.activeSelf)
			{
				analysisMenu.SetActive(value: false);
				afterAnalysisHolder.SetActive(value: false);
				GoHome();
			}
			else if (noEnoughtStarsMenu.activeSelf)
			{
				noEnoughtStarsMenu.SetActive(value: false);
			}
			else if (sceneDoneMenu.activeSelf)
			{
				sceneDoneMenu.SetActive(value: false);
				ShowTabletMenu();
			}
			else if (puzzleMenu.activeSelf)
			{
				GoHome();
			}
			else if (gameMenu.activeSelf)
			{
				GoHome();
			}
			else if (arrestMenu.activeSelf)
			{
				arrestMenu.SetActive(afterArrestPanel);
			}
			else if (exitMenu.activeSelf)
			{
				exitMenu.SetActive(value: false);
			}
			else if (rateMenu.activeSelf)
			{
				rateMenu.SetActive(value: false);
			}
			else if (sceneSelectionMenu.activeSelf)
			{
				exitMenu.SetActive(value: true);
			}
			AudioManager.Instance.PlayClickSound();
		}
	}

	public void ContinueAfterIntro()
	{
		// With no clue shown this is the scene intro, so it moves on to the police car animation;
		// a clue overlay is simply closed.
		if (!newClueDisplay.gameObject.activeSelf)
		{
			isIntroActive = false;
			sceneIntroMenu.SetActive(value: false);
			sceneSelectionMenu.SetActive(value: false);
			ShowPoliceCarAnim();
		}
		else
		{
			sceneIntroMenu.SetActive(value: false);
		}
	}

	/// <summary>
	/// Destroys the live scene, resets the zoom, hides every gameplay panel, clears puzzle pieces
	/// and refreshes the lock state of the scene buttons before returning to menu music and the
	/// banner.
	/// </summary>
	public void GoHome()
	{
		if (currentActiveScene != null)
		{
			UnityEngine.Object.Destroy(currentActiveScene);
		}
		Zoom.ResetCamSize();
		Zoom.canZoom = false;
		gameOn = false;
		sceneSelectionMenu.SetActive(value: true);
		UnlockScenes();
		gameMenu.SetActive(value: false);
		sceneDoneMenu.SetActive(value: false);
		sceneIntroMenu.SetActive(value: false);
		policeCarHolder.SetActive(value: false);
		puzzleMenu.SetActive(value: false);
		arrestMenu.SetActive(value: false);
		tabletMenu.SetActive(value: false);
		shopPanel.SetActive(value: false);
		hintShopPanel.SetActive(value: false);
		analysisMenu.SetActive(value: false);
		afterAnalysisHolder.SetActive(value: false);
		PuzzleGenerator.DestroyAllPieces();
		AudioManager.Instance.PlayMyAudio(BgMusicEnum.MainMenu);
		AdManager.ShowBanner();
	}

	/// <summary>
	/// Resets every star to empty, shows one star per evidence, then adds pointsWon to the saved
	/// scene total and passes the new total to the first star. For example, a stored 2500 plus 1500
	/// won passes 4000 and saves 4000.
	/// </summary>
	public void ShowSceneDoneMenu(string sceneID, int pointsWon)
	{
		Zoom.ResetCamSize();
		gameMenu.SetActive(value: false);
		sceneDoneMenu.SetActive(value: true);
		counter = 0;
		pointsWonDisplay.text = string.Empty;
		int totalScenePoints = PlayerPrefs.GetInt(sceneID + "totalScenePoints");
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].gameObject.SetActive(value: false);
			stars[i].fill.fillAmount = 0f;
		}
		for (int j = 0; j < currentActiveSceneData.mainEvidences.Count; j++)
		{
			stars[j].gameObject.SetActive(value: true);
		}
		totalScenePoints += pointsWon;
		stars[0].AddPoints(sceneID, totalScenePoints);
		AudioManager.Instance.PlayAddingCoinsSound();
		PlayerPrefs.SetInt(sceneID + "totalScenePoints", totalScenePoints);
		AudioManager.Instance.PlayMyAudio(BgMusicEnum.MainMenu);
	}

	/// <summary>
	/// Each call moves both labels by 1000: pointsUntilNextStar goes from 3000 to 2000 while
	/// counter goes from 0 to 1000.
	/// </summary>
	public void RefreshPointsUntilNextStarDisplay()
	{
		pointsUntilNextStar -= 1000;
		pointsUntiNextStarDisplay.text = pointsUntilNextStar.ToString();
		counter += 1000;
		pointsWonDisplay.text = counter.ToString();
	}

	/// <summary>
	/// The first pass locks every button except index 0. The second pass walks from scene 0, draws
	/// phase marks k &lt; phase, and stops at the first unfinished scene. Each finished scene j
	/// unlocks j-1 and j and marks j+1 as next. For example, with five buttons and scenes 0 and 1
	/// finished, 0 and 1 are unlocked, 2 is marked next, and 3 and 4 stay locked.
	/// </summary>
	public void UnlockScenes()
	{
		for (int i = 1; i < sceneButtons.Length; i++)
		{
			sceneButtons[i].transform.GetChild(0).gameObject.SetActive(value: true);
			sceneButtons[i].transform.GetChild(1).gameObject.SetActive(value: false);
			sceneButtons[i].transform.GetChild(2).gameObject.SetActive(value: false);
			sceneButtons[i].color = disabledColor;
		}
		for (int j = 0; j < sceneButtons.Length; j++)
		{
			Transform phaseMarks = sceneButtons[j].transform.GetChild(2);
			// The phase is read by button index, so it matches the sceneID + "phase" key written
			// by FinishAnalyse only when a scene's sceneID equals its index.
			int phase = PlayerPrefs.GetInt(j + "phase");
			if (phase == 0)
			{
				phaseMarks.gameObject.SetActive(value: false);
			}
			else
			{
				phaseMarks.gameObject.SetActive(value: true);
				for (int k = 0; k < phaseMarks.childCount; k++)
				{
					if (k < phase)
					{
						phaseMarks.GetChild(k).gameObject.SetActive(value: true);
					}
					else
					{
						phaseMarks.GetChild(k).gameObject.SetActive(value: false);
					}
				}
			}
			if (PlayerPrefs.GetInt("sceneFinished" + j) != 1)
			{
				break;
			}
			if (j > 0)
			{
				sceneButtons[j - 1].transform.GetChild(0).gameObject.SetActive(value: false);
				sceneButtons[j - 1].transform.GetChild(1).gameObject.SetActive(value: false);
				sceneButtons[j - 1].color = Color.white;
			}
			sceneButtons[j].transform.GetChild(0).gameObject.SetActive(value: false);
			sceneButtons[j].transform.GetChild(1).gameObject.SetActive(value: false);
			sceneButtons[j].color = Color.white;
			if (j + 1 < sceneButtons.Length)
			{
				sceneButtons[j + 1].transform.GetChild(0).gameObject.SetActive(value: false);
				sceneButtons[j + 1].transform.GetChild(1).gameObject.SetActive(value: true);
				sceneButtons[j + 1].color = Color.white;
			}
		}
	}

	public void ShowTabletMenu()
	{
		if (currentActiveScene != null)
		{
			UnityEngine.Object.Destroy(currentActiveScene);
		}
		// The flag set by FinishAnalyse when a witness was auto-found is consumed here, so the
		// witness dialogue plays once.
		if (PlayerPrefs.HasKey("TalkAboutWitness"))
		{
			PlayerPrefs.DeleteKey("TalkAboutWitness");
			TalkAboutNewWitness();
		}
		sceneDoneMenu.SetActive(value: false);
		sceneSelectionMenu.SetActive(value: false);
		analysisMenu.SetActive(value: false);
		noEnoughtStarsMenu.SetActive(value: false);
		arrestMenu.SetActive(value: false);
		afterAnalysisHolder.SetActive(value: false);
		afterArrestPanel.SetActive(value: false);
		totalStarsDisplay.text = PlayerPrefs.GetInt(currentActiveSceneData.sceneID + "totalStars").ToString();
		// Every slot is cleared first; then one slot per main evidence is shown, and only found
		// evidence gets a sprite, name and check mark.
		for (int i = 0; i < evidenceDisplays.Length; i++)
		{
			evidenceDisplays[i].transform.parent.gameObject.SetActive(value: false);
			evidenceDisplays[i].enabled = false;
			evidenceNames[i].enabled = false;
			checkMarks[i].gameObject.SetActive(value: false);
		}
		for (int j = 0; j < currentActiveSceneData.mainEvidences.Count; j++)
		{
			evidenceDisplays[j].transform.parent.gameObject.SetActive(value: true);
		}
		int totalStars = PlayerPrefs.GetInt(currentActiveSceneData.sceneID + "totalStars");
		for (int k = 0; k < currentActiveSceneData.mainEvidences.Count; k++)
		{
			if (PlayerPrefs.GetInt(currentActiveSceneData.sceneID + currentActiveSceneData.mainEvidences[k].evidence.name) != 1)
			{
				continue;
			}
			// The tablet tutorial runs for each found item while the "tabletTutorail" key is
			// absent; this method never sets that key.
			if (!PlayerPrefs.HasKey("tabletTutorail"))
			{
				ShowTabletTutorial();
			}
			evidenceDisplays[k].sprite = currentActiveSceneData.mainEvidences[k].evidence.GetComponent<SpriteRenderer>().sprite;
			evidenceDisplays[k].preserveAspect = true;
			evidenceDisplays[k].enabled = true;
			evidenceDisplays[k].name = currentActiveSceneData.mainEvidences[k].evidence.name;
			evidenceNames[k].enabled = true;
			checkMarks[k].gameObject.SetActive(value: true);
			// The "Witness" name prefix sets the tag and the generic label; other items use their
			// own localised name.
			if (currentActiveSceneData.mainEvidences[k].evidence.name.StartsWith("Witness"))
			{
				evidenceDisplays[k].tag = "Witness";
				evidenceNames[k].text = TextManager.GetText("Witness");
			}
			else
			{
				evidenceNames[k].text = TextManager.GetText(currentActiveSceneData.mainEvidences[k].evidence.name);
				evidenceDisplays[k].tag = "Evidence";
			}
			if (PlayerPrefs.GetInt(currentActiveSceneData.mainEvidences[k].evidence.name + "Analysed") == 1)
			{
				// Analysed items become buttons that replay their dialogue instead of drag
				// targets, and they show a check mark.
				evidenceDisplays[k].GetComponent<DragScript>().enabled = false;
				evidenceDisplays[k].GetComponent<Button>().enabled = true;
				checkMarks[k].sprite = checkMarkSprite;
				if (k == currentActiveSceneData.mainEvidences.Count - 1)
				{
					continueButton.SetActive(value: true);
					Debug.Log("SCENE FINISHED ONTO THE NEXT CRIME");
				}
				else
				{
					continueButton.SetActive(value: true);
				}
				continue;
			}
			// Found but unanalysed items stay draggable and show a star. Continue is hidden while
			// stars remain to pay for analysis and shown when none remain. The last found item in
			// list order decides the button's final state.
			evidenceDisplays[k].GetComponent<DragScript>().enabled = true;
			evidenceDisplays[k].GetComponent<Button>().enabled = false;
			checkMarks[k].sprite = starSprite;
			if (k == currentActiveSceneData.mainEvidences.Count - 1)
			{
				if (totalStars > 0)
				{
					continueButton.SetActive(value: false);
				}
				else
				{
					continueButton.SetActive(value: true);
				}
			}
			else if (totalStars > 0)
			{
				continueButton.SetActive(value: false);
			}
			else
			{
				continueButton.SetActive(value: true);
			}
		}
		// A running analysis always hides Continue. ShowAnalysisMenu then returns at once unless
		// an analysis is pending.
		if (PlayerPrefs.HasKey("EvidenceOnAnalysis"))
		{
			continueButton.SetActive(value: false);
		}
		tabletMenu.SetActive(value: true);
		ShowAnalysisMenu();
	}

	/// <summary>
	/// Replays the dialogue of the evidence at index without touching "itemToTalkAbout".
	/// </summary>
	public void ShowPostAnalysisText(int index)
	{
		Debug.Log("text shown");
		analysisMenu.SetActive(value: true);
		analysisHolder.SetActive(value: false);
		afterAnalysisHolder.SetActive(value: true);
		tapToContinueAfterTalk.SetActive(value: false);
		blackBg.SetActive(value: false);
		finishedSecondTalk = false;
		evidenceToTalkAbout = currentActiveSceneData.mainEvidences[index];
		TalkAboutEvidenece0();
	}

	public void AddHints()
	{
		numberOfHints += 10;
		PlayerPrefs.SetInt("numberOfHints", numberOfHints);
		hintsDisplay.text = numberOfHints.ToString();
	}

	public void CloseTabletMenu()
	{
		tabletMenu.SetActive(value: false);
		GoHome();
	}

	/// <summary>
	/// Shows an interstitial, then charges one star from the scene's saved total. For example, 2
	/// stars leave 1. On success it records the evidence under "EvidenceOnAnalysis" and
	/// "itemToTalkAbout", starts the timer and saves. With 0 stars it opens the not-enough-stars
	/// menu and returns false.
	/// </summary>
	public bool StartAnalysis(string evidenceName)
	{
		AdManager.ShowInterstitial();
		int totalStars = PlayerPrefs.GetInt(currentActiveSceneData.sceneID + "totalStars");
		totalStarsDisplay.text = totalStars.ToString();
		afterAnalysisHolder.SetActive(value: false);
		MainEvidence mainEvidence = null;
		for (int i = 0; i < currentActiveSceneData.mainEvidences.Count; i++)
		{
			if (currentActiveSceneData.mainEvidences[i].evidence.name == evidenceName)
			{
				Debug.Log("GOT EVIDENCE TO ANALYSE :" + evidenceName);
				mainEvidence = currentActiveSceneData.mainEvidences[i];
				break;
			}
		}
		Debug.Log(evidenceName);
		if (totalStars >= 1)
		{
			Debug.Log("ANALYSIS STARTED : " + mainEvidence.evidence.name);
			Debug.Log("TOTAL STARS: " + PlayerPrefs.GetInt(currentActiveSceneData.sceneID + "totalStars"));
			totalStars--;
			PlayerPrefs.SetInt(currentActiveSceneData.sceneID + "totalStars", totalStars);
			PlayerPrefs.SetString("EvidenceOnAnalysis", mainEvidence.evidence.name);
			PlayerPrefs.SetString("itemToTalkAbout", mainEvidence.evidence.name);
			totalStarsDisplay.text = totalStars.ToString();
			// Always passes false, so analyses started here run for 40 minutes rather than the
			// 30-minute witness span.
			SetTimers(isWitness: false);
			ShowAnalysisMenu();
			PlayerPrefs.Save();
			return true;
		}
		Debug.Log("NO ENOUGH STARS FOR ANALYSIS: " + mainEvidence.evidence.name);
		Debug.Log("TOTAL STARS: " + PlayerPrefs.GetInt(currentActiveSceneData.sceneID + "totalStars"));
		noEnoughtStarsMenu.SetActive(value: true);
		return false;
	}

	/// <summary>
	/// The end time is now plus 30 or 40 minutes, stored as a binary long string. Any running tick
	/// is cancelled, and ShowAnalysisMenu restarts it.
	/// </summary>
	private void SetTimers(bool isWitness)
	{
		if (isWitness)
		{
			finishTime = DateTime.Now + new TimeSpan(0, 30, 0);
			PlayerPrefs.SetString("analisysFinishTime", finishTime.ToBinary().ToString());
		}
		else
		{
			finishTime = DateTime.Now + new TimeSpan(0, 40, 0);
			PlayerPrefs.SetString("analisysFinishTime", finishTime.ToBinary().ToString());
		}
		CancelInvoke("TimerTick");
	}

	/// <summary>
	/// Fills the menu from the pending evidence; witnesses get the office background, other items
	/// the lab. If the stored end time has already passed, for example after the app was closed for
	/// over 40 minutes, the analysis finishes at once. Otherwise TimerTick runs every second.
	/// </summary>
	public void ShowAnalysisMenu()
	{
		if (!PlayerPrefs.HasKey("EvidenceOnAnalysis"))
		{
			return;
		}
		AdManager.CheckIfVideoAvailable();
		CancelInvoke("TimerTick");
		string evidenceName = PlayerPrefs.GetString("EvidenceOnAnalysis");
		analysisMenu.SetActive(value: true);
		analysisHolder.SetActive(value: true);
		blackBg.SetActive(value: true);
		for (int i = 0; i < currentActiveSceneData.mainEvidences.Count; i++)
		{
			if (evidenceName == currentActiveSceneData.mainEvidences[i].evidence.name)
			{
				evidenceDisplay.sprite = currentActiveSceneData.mainEvidences[i].evidence.GetComponent<SpriteRenderer>().sprite;
				priceDisplay.text = currentActiveSceneData.mainEvidences[i].analysisPrice.ToString();
				priceToFinishAnalysis = currentActiveSceneData.mainEvidences[i].analysisPrice;
				if (currentActiveSceneData.mainEvidences[i].evidence.name.StartsWith("Witness"))
				{
					analysisTypeDisplay.text = TextManager.GetText("Interrogation is in progress");
					evidenceNameDisplay.text = TextManager.GetText("Witness");
					analysisMenu.GetComponent<Image>().sprite = officeSprite;
				}
				else
				{
					evidenceNameDisplay.text = TextManager.GetText(currentActiveSceneData.mainEvidences[i].evidence.name);
					analysisTypeDisplay.text = TextManager.GetText("Examination is in progress");
					analysisMenu.GetComponent<Image>().sprite = labSprite;
				}
				break;
			}
		}
		finishTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("analisysFinishTime")));
		if (finishTime.CompareTo(DateTime.Now) <= 0)
		{
			FinishAnalyse();
			PlayerPrefs.DeleteKey("EvidenceOnAnalysis");
			CancelInvoke("TimerTick");
		}
		else
		{
			CancelInvoke("TimerTick");
			InvokeRepeating("TimerTick", 0f, 1f);
		}
	}

	/// <summary>
	/// Skips the wait for the evidence's analysisPrice: with a price of 50 and 80 coins, 30 remain
	/// and the analysis finishes now. Without enough coins the shop opens.
	/// </summary>
	public void FinishAnalysisWithCoins()
	{
		if (totalCoins >= priceToFinishAnalysis)
		{
			RemoveCoins(priceToFinishAnalysis);
			CancelInvoke("TimerTick");
			FinishAnalyse();
		}
		else
		{
			ShowShopPanel();
		}
	}

	/// <summary>
	/// Reads and deletes "itemToTalkAbout" so the dialogue plays once, then starts the first line
	/// for the matching evidence.
	/// </summary>
	public void TalkAboutEvidence()
	{
		analysisMenu.SetActive(value: true);
		analysisHolder.SetActive(value: false);
		afterAnalysisHolder.SetActive(value: true);
		tapToContinueAfterTalk.SetActive(value: false);
		blackBg.SetActive(value: false);
		string evidenceName = PlayerPrefs.GetString("itemToTalkAbout");
		finishedSecondTalk = false;
		PlayerPrefs.DeleteKey("itemToTalkAbout");
		Debug.Log(evidenceName);
		for (int i = 0; i < currentActiveSceneData.mainEvidences.Count; i++)
		{
			if (evidenceName == currentActiveSceneData.mainEvidences[i].evidence.name)
			{
				Debug.Log("GOT EVIDENCE TO TALK ABOUT :" + currentActiveSceneData.mainEvidences[i].evidence.name);
				evidenceToTalkAbout = currentActiveSceneData.mainEvidences[i];
				TalkAboutEvidenece0();
				break;
			}
		}
	}

	/// <summary>
	/// Chooses the lab or office background and speaker sprite from the localised first line.
	/// Non-Arabic text is tested for a speaker name at the start; Arabic text is tested for that
	/// name and a colon at the end.
	/// </summary>
	private void TalkAboutEvidenece0()
	{
		if (!TextManager.isArabic)
		{
			if (TextManager.GetText(evidenceToTalkAbout.onAnalysed[0]).StartsWith("Daisy", StringComparison.CurrentCulture))
			{
				analysisMenu.GetComponent<Image>().sprite = labSprite;
				charDisplay.sprite = labChar;
			}
			else
			{
				analysisMenu.GetComponent<Image>().sprite = officeSprite;
				charDisplay.sprite = detectiveChar;
			}
		}
		else if (TextManager.GetText(evidenceToTalkAbout.onAnalysed[0]).EndsWith("Daisy:", StringComparison.CurrentCulture))
		{
			analysisMenu.GetComponent<Image>().sprite = labSprite;
			charDisplay.sprite = labChar;
		}
		else
		{
			analysisMenu.GetComponent<Image>().sprite = officeSprite;
			charDisplay.sprite = detectiveChar;
		}
		StartCoroutine(AnimateText(afterAnalysisText, TextManager.GetText(evidenceToTalkAbout.onAnalysed[0])));
	}

	public void TalkAboutEvidenece1()
	{
		if (evidenceToTalkAbout.onAnalysed.Length > 1 && !finishedSecondTalk)
		{
			if (!TextManager.isArabic)
			{
				if (TextManager.GetText(evidenceToTalkAbout.onAnalysed[1]).StartsWith("Daisy", StringComparison.CurrentCulture))
				{
					analysisMenu.GetComponent<Image>().sprite = labSprite;
					charDisplay.sprite = labChar;
				}
				else
				{
					analysisMenu.GetComponent<Image>().sprite = officeSprite;
					charDisplay.sprite = detectiveChar;
				}
			}
			else if (TextManager.GetText(evidenceToTalkAbout.onAnalysed[1]).EndsWith("Daisy:", StringComparison.CurrentCulture))
			{
				analysisMenu.GetComponent<Image>().sprite = labSprite;
				charDisplay.sprite = labChar;
			}
			else
			{
				analysisMenu.GetComponent<Image>().sprite = officeSprite;
				charDisplay.sprite = detectiveChar;
			}
			tapToContinueAfterTalk.SetActive(value: false);
			finishedSecondTalk = true;
			StartCoroutine(AnimateText(afterAnalysisText, TextManager.GetText(evidenceToTalkAbout.onAnalysed[1])));
		}
		else
		{
			ShowTabletMenu();
		}
	}

	public void PlayClickSound()
	{
		AudioManager.Instance.PlayClickSound();
	}

	/// <summary>
	/// Marks the evidence at the current phase index as analysed, not the one named in
	/// "EvidenceOnAnalysis", so analyses complete in list order. It then advances the phase. If the
	/// next evidence's name starts with "Witness", that evidence is marked found and its dialogue
	/// is queued for the next tablet visit.
	/// </summary>
	public void FinishAnalyse()
	{
		int phase = PlayerPrefs.GetInt(currentActiveSceneData.sceneID + "phase");
		PlayerPrefs.SetInt(currentActiveSceneData.mainEvidences[phase].evidence.name + "Analysed", 1);
		PlayerPrefs.DeleteKey("EvidenceOnAnalysis");
		phase++;
		PlayerPrefs.SetInt(currentActiveSceneData.sceneID + "phase", phase);
		if (phase < currentActiveSceneData.mainEvidences.Count && currentActiveSceneData.mainEvidences[phase].evidence.name.StartsWith("Witness"))
		{
			Debug.Log("NEXT ONE IS WITNESS");
			PlayerPrefs.SetInt(currentActiveSceneData.sceneID + currentActiveSceneData.mainEvidences[phase].evidence.name, 1);
			PlayerPrefs.SetInt("TalkAboutWitness", 1);
		}
		TalkAboutEvidence();
	}

	/// <summary>
	/// Remaining time is shown as hh:mm:ss; when it reaches zero the analysis finishes and the
	/// repeat stops.
	/// </summary>
	private void TimerTick()
	{
		timer = finishTime.Subtract(DateTime.Now);
		timerDisplay.text = $"{timer.Hours:00}:{timer.Minutes:00}:{timer.Seconds:00}";
		if (finishTime.CompareTo(DateTime.Now) <= 0)
		{
			FinishAnalyse();
			CancelInvoke("TimerTick");
		}
	}

	/// <summary>
	/// Logs an analytics event and saves the scene as finished; UnlockScenes reads this flag to
	/// unlock the next scene.
	/// </summary>
	public void FinishScene()
	{
		AdManager.FlurryStackedEvent("SceneFinished", currentScene.ToString());
		PlayerPrefs.SetInt("sceneFinished" + currentScene, 1);
	}

	/// <summary>
	/// Marks the next scene finished and all its evidence analysed without play. Each call advances
	/// one scene from index 0, then refreshes the buttons.
	/// </summary>
	public void FinishSceneBruteForce()
	{
		PlayerPrefs.SetInt("sceneFinished" + nextSceneToFinish, 1);
		SceneData sceneData = scenePrefabs[nextSceneToFinish].GetComponent<SceneData>();
		for (int i = 0; i < sceneData.mainEvidences.Count; i++)
		{
			PlayerPrefs.SetInt(sceneData.mainEvidences[i].evidence.name + "Analysed", 1);
		}
		nextSceneToFinish++;
		PlayerPrefs.Save();
		UnlockScenes();
	}

	/// <summary>
	/// Only suspects[0] and suspects[1] are shown, so each scene needs at least two. One evidence
	/// holder is shown per main evidence.
	/// </summary>
	public void ShowArrestMenu()
	{
		isArrest = false;
		afterArrestPanel.SetActive(value: false);
		suspectArrestTextDisplay.gameObject.SetActive(value: false);
		suspect0Display.sprite = currentActiveSceneData.suspects[0].icon;
		suspect0NameDisplay.text = TextManager.GetText(currentActiveSceneData.suspects[0].name);
		suspect1Display.sprite = currentActiveSceneData.suspects[1].icon;
		suspect1NameDisplay.text = TextManager.GetText(currentActiveSceneData.suspects[1].name);
		for (int i = 0; i < arrestEvidenceHolders.Length; i++)
		{
			arrestEvidenceHolders[i].SetActive(value: false);
		}
		for (int j = 0; j < currentActiveSceneData.mainEvidences.Count; j++)
		{
			arrestEvidenceHolders[j].SetActive(value: true);
			arrestMenuEvidenceDisplays[j].sprite = currentActiveSceneData.mainEvidences[j].evidence.GetComponent<SpriteRenderer>().sprite;
			if (currentActiveSceneData.mainEvidences[j].evidence.name.StartsWith("Witness"))
			{
				arrestMenuEvidenceNameDisplays[j].text = TextManager.GetText("Witness");
			}
			else
			{
				arrestMenuEvidenceNameDisplays[j].text = TextManager.GetText(currentActiveSceneData.mainEvidences[j].evidence.name);
			}
		}
		arrestMenu.SetActive(value: true);
	}

	/// <summary>
	/// A guilty pick shows the success text and saves the scene as finished. A wrong pick shows the
	/// failure text and leaves the menu open for another choice.
	/// </summary>
	public void ArrestSuspect(int index)
	{
		afterArrestPanel.SetActive(value: true);
		suspectArrestTextDisplay.gameObject.SetActive(value: true);
		shownLetsGoToTownText = false;
		if (currentActiveSceneData.suspects[index].isGuilty)
		{
			suspectArrestTextDisplay.text = TextManager.GetText(rightPersonArrestedString);
			isArrest = true;
			AudioManager.Instance.PlayArrestSound();
			FinishScene();
			return;
		}
		AudioManager.Instance.PlayWrongChoiceSound();
		suspectArrestTextDisplay.text = TextManager.GetText(wrongPersonArrestedString);
		isArrest = false;
	}

	/// <summary>
	/// After a correct arrest, the first tap shows the follow-up text and the second goes home.
	/// After a wrong arrest a tap only closes the panel.
	/// </summary>
	public void DoArrest()
	{
		if (isArrest)
		{
			if (shownLetsGoToTownText)
			{
				GoHome();
				afterArrestPanel.SetActive(value: false);
			}
			else
			{
				suspectArrestTextDisplay.text = TextManager.GetText(afterArrestString);
				shownLetsGoToTownText = true;
			}
		}
		else
		{
			afterArrestPanel.SetActive(value: false);
		}
	}

	/// <summary>
	/// Each change is saved at once and all three coin labels are refreshed.
	/// </summary>
	public void AddCoins(int amount)
	{
		totalCoins += amount;
		PlayerPrefs.SetInt("totalCoins", totalCoins);
		PlayerPrefs.Save();
		RefreshCoinsDisplays();
	}

	/// <summary>
	/// There is no balance check here; BuyHints and FinishAnalysisWithCoins check totalCoins before
	/// calling.
	/// </summary>
	public void RemoveCoins(int amount)
	{
		totalCoins -= amount;
		PlayerPrefs.SetInt("totalCoins", totalCoins);
		PlayerPrefs.Save();
		RefreshCoinsDisplays();
	}

	private void RefreshCoinsDisplays()
	{
		gameMenuTotalCoinsDisplay.text = totalCoins.ToString();
		sceneDoneMenuTotalCoinsDisplay.text = totalCoins.ToString();
		analysisMenuCoinDisplay.text = totalCoins.ToString();
	}

	/// <summary>
	/// The video button is shown only when an ad video is ready.
	/// </summary>
	public void ShowShopPanel()
	{
		AdManager.CheckIfVideoAvailable();
		if (AdManager.isVideoAvailable)
		{
			watchVideoShopButton.SetActive(value: true);
		}
		else
		{
			watchVideoShopButton.SetActive(value: false);
		}
		shopPanel.SetActive(value: true);
	}

	/// <summary>
	/// Shows exactly one of four result panels; the amount goes to the coin label for purchases and
	/// videos and to the hints label for hint purchases.
	/// </summary>
	public void AwardAfterVideoOrPurchase(CoinAwardEnum status, int amoutBought = 0)
	{
		switch (status)
		{
		case CoinAwardEnum.Error:
			purchaseCompleted.SetActive(value: false);
			videoCompleted.SetActive(value: false);
			purchaseOrVideoFailed.SetActive(value: true);
			hintsBought.SetActive(value: false);
			afterPurchaseCharDisplay.sprite = detectiveChar;
			break;
		case CoinAwardEnum.PurchaseCompleted:
			purchaseCompleted.SetActive(value: true);
			amountBoughtDisplay.text = amoutBought.ToString();
			videoCompleted.SetActive(value: false);
			purchaseOrVideoFailed.SetActive(value: false);
			hintsBought.SetActive(value: false);
			afterPurchaseCharDisplay.sprite = labChar;
			break;
		case CoinAwardEnum.VideoCompeted:
			purchaseCompleted.SetActive(value: false);
			amountBoughtDisplay.text = amoutBought.ToString();
			videoCompleted.SetActive(value: true);
			purchaseOrVideoFailed.SetActive(value: false);
			hintsBought.SetActive(value: false);
			afterPurchaseCharDisplay.sprite = labChar;
			AdManager.FlurryStackedEvent("WatchedVideo", "For90COins");
			break;
		case CoinAwardEnum.HintsBought:
			purchaseCompleted.SetActive(value: false);
			hintsBoughtDisplay.text = amoutBought.ToString();
			videoCompleted.SetActive(value: false);
			purchaseOrVideoFailed.SetActive(value: false);
			hintsBought.SetActive(value: true);
			afterPurchaseCharDisplay.sprite = labChar;
			AdManager.FlurryStackedEvent("HintsBought", amoutBought.ToString());
			break;
		}
		afterPurchaseMenu.SetActive(value: true);
	}

	public void WatchVideoForGemsFromShop()
	{
		// The button is hidden first so the video can't be requested twice.
		watchVideoShopButton.SetActive(value: false);
		if (AdManager.isVideoAvailable)
		{
			AdManager.ShowRewardVideo();
		}
	}

	/// <summary>
	/// Grants 90 coins only if the video was watched to the end, otherwise shows the error panel.
	/// The button comes back if another video is ready.
	/// </summary>
	public void AwardPlayer()
	{
		AdManager.CheckIfVideoAvailable();
		watchVideoShopButton.SetActive(value: false);
		if (AdManager.didFinishWatchingVideo)
		{
			AddCoins(90);
			AwardAfterVideoOrPurchase(CoinAwardEnum.VideoCompeted, 0);
		}
		else
		{
			AwardAfterVideoOrPurchase(CoinAwardEnum.Error, 0);
		}
		if (AdManager.isVideoAvailable)
		{
			watchVideoShopButton.SetActive(value: true);
		}
	}

	/// <summary>
	/// Flips "musicOn" between 0 (on) and 1 (muted); turning it on restarts the menu music.
	/// </summary>
	public void MusicToggle()
	{
		if (PlayerPrefs.GetInt("musicOn") == 0)
		{
			PlayerPrefs.SetInt("musicOn", 1);
			AudioManager.Instance.MuteAudio();
			musicOnOffDisplay.sprite = musicOffSprite;
		}
		else
		{
			PlayerPrefs.SetInt("musicOn", 0);
			AudioManager.Instance.EnableAudio();
			AudioManager.Instance.PlayMyAudio(BgMusicEnum.MainMenu);
			musicOnOffDisplay.sprite = musicOnSprite;
		}
	}

	/// <summary>
	/// Shows the daily reward that ShowIntroStoryAtStart hid when it raised the rate prompt.
	/// </summary>
	public void Rate()
	{
		rateMenu.SetActive(value: false);
		AdManager.Rate();
		AdManager.FlurrySingle("Rated");
		dailyRewardPanel.SetActive(value: true);
	}

	public void MoreGames()
	{
		AdManager.MoreGames();
	}

	public void OpenFacebook()
	{
		Application.OpenURL("https://www.facebook.com/examplegamestudio/");
	}

	public void OpenPrivacy()
	{
		Application.OpenURL("https://sites.google.com/site/examplestudioprivacy/");
	}

	public void ExitApp()
	{
		Application.Quit();
	}

	/// <summary>
	/// Unlike Rate, this skips the analytics event and the daily reward.
	/// </summary>
	public void RateApp()
	{
		rateMenu.SetActive(value: false);
		AdManager.Rate();
	}
}
