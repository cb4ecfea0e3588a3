/*
 * Runs one round of a find-the-items scene. InitScene picks fifteen items: the current phase's
 * main evidence plus fourteen shuffled collectables, or fifteen collectables once that evidence is
 * saved as found. It then chains the intro, the police-car animation and, while the first main
 * evidence is unfound, a jigsaw puzzle, before enabling the item buttons and a once-per-second
 * timer. Update turns taps into misses, collections and points, and refills freed buttons from
 * currentItems. Several fields are static, so they outlive any one scene and are reset in
 * InitScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using SpriteGlow;
using UnityEngine.UI;
using System;

public class ScenesControl : MonoBehaviour
{
    [HideInInspector]
    public string sceneID;
    /// <summary>
    /// Items collected this round; the Contains check stops an item being collected twice, and
    /// Count reaching currentItems.Count ends the scene.
    /// </summary>
    static List<Transform> collectedObjects;
    static Camera mainCam;
    [HideInInspector]
    public List<MainEvidence> mainEvidences;
    [HideInInspector]
    public List<BoxCollider> collectableItems;

    /// <summary>
    /// The fifteen items of this round in shuffled order: the first itemButtons.Count go onto
    /// buttons, and the rest are fed in one at a time as buttons free up.
    /// </summary>
    public List<BoxCollider> currentItems;

    public List<Animator> itemButtons;
    public List<Text> itemButtonDisplays;
    /// <summary>
    /// Parallel to itemButtons: entry i is the object name button i currently asks for, and clicks
    /// are matched against these names.
    /// </summary>
    List<string> itemButtonsNames;
    /// <summary>
    /// Index into currentItems of the last item put on a button; ActivateButtonsAndItems leaves it
    /// at itemButtons.Count - 1.
    /// </summary>
    int lastCollectableItem;

    public Text collectedItemNumberDisplay;
    public Text pointsDisplay;
    public Text timerDisplay;

    public RuntimeAnimatorController hintAnimatorController;

    int currentPoints;
    BgMusicEnum myBgMusic;

    /// <summary>
    /// Play time of the round, advanced by TimerTick; AddPoints compares it with oneMinute.
    /// </summary>
    static TimeSpan timer;
    static TimeSpan oneMinute;
    static TimeSpan oneSecond;

    static Vector3 upScale = new Vector3(1.5f, 1.5f, 1);
    int currentPhase;

    [Header("Puzzle")]
    public PuzzleGenerator puzzleGenerator;
    public GameObject puzzleMenu;
    int puzzleWidth;
    int puzzleHeight;

    SceneData currentScene;

    public GameObject negativePointsPrefab;
    public SpriteGlowEffect spriteGlowPreset;
    public Sprite bonusPointsSprite;

    /// <summary>
    /// Closed while CollectItem animates, so only one item is collected at a time.
    /// </summary>
    static bool canClickObject;
    static GameObject hintShopPanel;
    public GameObject shopPanel;

    static int missCounter;
    /// <summary>
    /// Combo window: the first collection starts a 7 second window, and each further collection
    /// inside it increments collectsOnTimer.
    /// </summary>
    float collectionTimer;
    bool startTimer;
    int collectsOnTimer;

    static float animTimer;
    static WaitForEndOfFrame oneFrame;

    public Material hintMat;
    public static bool hintActive;
    /// <summary>
    /// While set, Update ignores clicks on any other object.
    /// </summary>
    static GameObject hintObject;

    /// <summary>
    /// Requires at least fifteen collectableItems (fourteen or fifteen are indexed) and a saved
    /// phase that indexes mainEvidences.
    /// </summary>
    public void InitScene(SceneData activeScene)
    {
        currentScene = activeScene;
        lastCollectableItem = 0;
        puzzleWidth = activeScene.puzzleWidth;
        puzzleHeight = activeScene.puzzleHeight;

        // Created once and kept across scenes, since most of these are static.
        if (mainCam == null) { mainCam = Camera.main; }
        if (collectedObjects == null) { collectedObjects = new List<Transform>(); }
        if (oneFrame == null) { oneFrame = new WaitForEndOfFrame(); }
        if (currentItems == null) { currentItems = new List<BoxCollider>(); }
        if (itemButtonsNames == null) { itemButtonsNames = new List<string>(); }
        shopPanel = MainMenuCotrol.Instance.shopPanel;
        hintShopPanel = MainMenuCotrol.Instance.hintShopPanel;

        puzzleMenu.SetActive(false);
        collectedObjects.Clear();
        itemButtonsNames.Clear();

        this.sceneID = activeScene.sceneID;

        mainEvidences = activeScene.mainEvidences;
        collectableItems = activeScene.collectableItems;

        // Shuffled in place so each round draws a different set of collectables from the front of
        // the list.
        Shuffle(collectableItems);

        currentItems.Clear();

        // Saved phase for this scene; GetInt returns 0 when the key is unset.
        currentPhase = PlayerPrefs.GetInt(this.sceneID + "phase");

        // Hides every main evidence so that at most the current phase's one appears.
        for (int i = 0; i < mainEvidences.Count; i++)
        {
            mainEvidences[i].evidence.gameObject.SetActive(false);
        }

        // A value of 0 means this evidence is not yet found: it joins fourteen collectables for
        // fifteen items. Otherwise fifteen collectables are used.
        if(PlayerPrefs.GetInt(sceneID + mainEvidences[currentPhase].evidence.name) == 0)
        {
            mainEvidences[currentPhase].evidence.gameObject.SetActive(true);
            // Colliders stay disabled until the item is put on a button, so a disabled BoxCollider
            // is not hit by the raycast and queued items can't be clicked early.
            mainEvidences[currentPhase].evidence.enabled = false;
            currentItems.Add(mainEvidences[currentPhase].evidence);

            for(int i = 0; i < 14; i++)
            {
                collectableItems[i].enabled = false;
                currentItems.Add(collectableItems[i]);
            }
        }
        else
        {
            for(int i = 0; i < 15; i++)
            {
                collectableItems[i].enabled = false;
                currentItems.Add(collectableItems[i]);
            }
        }

        // Second shuffle so the main evidence lands at a random place in the queue.
        Shuffle(currentItems);

        collectedItemNumberDisplay.text = "0/15";
        currentPoints = 0;
        pointsDisplay.text = currentPoints.ToString();
        timerDisplay.text = "00:00";

        oneMinute = new TimeSpan(0, 1, 0);
        oneSecond = new TimeSpan(0, 0, 1);
        timer = new TimeSpan(0, 0, 0);

        // Unfound first main evidence marks a first visit: intro, then car, then puzzle. Otherwise
        // it goes straight to the car animation.
        if (PlayerPrefs.GetInt(sceneID + mainEvidences[0].evidence.name) == 0)
        {
            MainMenuCotrol.Instance.ShowSceneIntro(TextManager.GetText(activeScene.sceneIntroduction));
            StartCoroutine(WaitForIntro());
        }
        else
        {
            MainMenuCotrol.Instance.HideSceneIntroMenu();
            MainMenuCotrol.Instance.DeactivateMainMenu();
            MainMenuCotrol.Instance.ShowPoliceCarAnim();
            StartCoroutine(WaitForPoliceCar());
        }
        missCounter = 0;
        hintActive = false;
        // Stops any tick left from a previous round before WaitForPoliceCar starts a new one.
        CancelInvoke("TimerTick");
        myBgMusic = activeScene.myBgMusic;

        Zoom.ResetCamSize();

            startTimer = false;
    }

    IEnumerator WaitForIntro()
    {
        yield return new WaitWhile(()=> { return MainMenuCotrol.isIntroActive; });
        StartCoroutine(WaitForPoliceCar());
    }

    /// <summary>
    /// Once the car animation ends, starts the music, then either runs the puzzle or opens play at
    /// once with the same steps as the end of WaitForPuzzle.
    /// </summary>
    IEnumerator WaitForPoliceCar()
    {        
        yield return new WaitWhile(() => { return MainMenuCotrol.isCarAnimOn; });
        AudioManager.Instance.PlayMyAudio(myBgMusic);
        if (PlayerPrefs.GetInt(sceneID + mainEvidences[0].evidence.name) == 0)
        {
            StartCoroutine(WaitForPuzzle());
        }
        else
        {
            puzzleMenu.SetActive(false);
            MainMenuCotrol.Instance.hintsDisplay.text = MainMenuCotrol.numberOfHints.ToString();
            ActivateButtonsAndItems();

            canClickObject = true;
            // The zoom tutorial shows once, remembered by a PlayerPrefs key.
            if (!PlayerPrefs.HasKey("shownZoomTutorial"))
            {
                PlayerPrefs.SetInt("shownZoomTutorial", 1);
                MainMenuCotrol.Instance.ShowZoomTutorial();
            }
            Zoom.canZoom = true;
            Zoom.wasDrag = false;
            // First tick after 1 second, then every second.
            InvokeRepeating("TimerTick", 1, 1);
        }
    }

    /// <summary>
    /// Builds the puzzle from the scene's own sprite at the scene's size and waits on a static
    /// flag; the flag is reset first so an earlier completion doesn't skip the puzzle.
    /// </summary>
    IEnumerator WaitForPuzzle()
    {
        PuzzleDragScript.isPuzzleDone = false;
        puzzleGenerator.GeneratePieces(puzzleWidth, puzzleHeight, currentScene.GetComponent<SpriteRenderer>().sprite);

        yield return new WaitUntil(() => { return PuzzleDragScript.isPuzzleDone; });

        puzzleMenu.SetActive(false);
        MainMenuCotrol.Instance.hintsDisplay.text = MainMenuCotrol.numberOfHints.ToString();
        ActivateButtonsAndItems();

        canClickObject = true;
        if (!PlayerPrefs.HasKey("shownZoomTutorial"))
        {
            PlayerPrefs.SetInt("shownZoomTutorial", 1);
            MainMenuCotrol.Instance.ShowZoomTutorial();
        }
        Zoom.canZoom = true;
        Zoom.wasDrag = false;
        InvokeRepeating("TimerTick", 1, 1);
    }

    private void Update()
    {
        // The combo window closes 7 seconds after it opened.
        if (startTimer)
        {
            collectionTimer += Time.deltaTime;
            if (collectionTimer >= 7)
            {
                startTimer = false;
            }
        }

        // A tap counts on button release, and not over UI, while an item is animating, after a
        // drag (camera panning) or while the puzzle or either shop is open.
        if (Input.GetMouseButtonUp(0) && !EventSystem.current.IsPointerOverGameObject() && canClickObject && !Zoom.wasDrag && !puzzleMenu.activeSelf && !hintShopPanel.activeSelf && !shopPanel.activeSelf)
        {
            RaycastHit hit;
            Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                Transform clickedObject = hit.collider.transform;
                // While a hint is showing, only the hinted object responds.
                if(hintObject != null && clickedObject.gameObject != hintObject)
                {
                    return;
                }

                // Background colliders named "Scene…" count as misses. Every third miss plays the
                // wrong sound and takes 5000 points when the score is at least 5000; below that,
                // nothing is deducted.
                if(hit.collider.name.StartsWith("Scene"))
                {
                    missCounter++;
                    if(missCounter>=3)
                    {
                        missCounter = 0;
                        AudioManager.Instance.PlayWrongChoiceSound();
                        if (currentPoints>=5000)
                        {
                            currentPoints -= 5000;
                            pointsDisplay.text = currentPoints.ToString();
                            GameObject obj = Instantiate(negativePointsPrefab);
                            obj.transform.position = new Vector3(hit.point.x, hit.point.y, 0);
                        }
                    }
                }
                else
                {
                    // Only objects that a button currently asks for and that are not yet collected
                    // are collected; other hits are ignored.
                    if (!collectedObjects.Contains(clickedObject) && itemButtonsNames.Contains(clickedObject.name) && canClickObject)
                    {
                        missCounter = 0;
                        // Trace: collection A opens the window at 0, B makes 1, C makes 2, and D
                        // makes 3 and gives the bonus, all within 7 seconds of A.
                        if (!startTimer)
                        {
                            collectionTimer = 0;
                            collectsOnTimer = 0;
                            startTimer = true;
                        }
                        else
                        {
                            
                            collectsOnTimer++;
                            if (collectsOnTimer >= 3)
                            {
                                Debug.Log("YAAAAY got 3 in a row");
                                GameObject obj = Instantiate(negativePointsPrefab);
                                obj.transform.position = new Vector3(hit.point.x, hit.point.y, 0);
                                obj.GetComponent<SpriteRenderer>().sprite = bonusPointsSprite;
                                // The bonus is shown on screen when AddPoints below refreshes
                                // pointsDisplay.
                                currentPoints += 5000;
                                AudioManager.Instance.PlaySuperCollectSound();
                                startTimer = false;
                            }
                        }

                        Debug.Log("click3");
                        canClickObject = false;

                        if (currentPhase<mainEvidences.Count)
                        {
                            // Main evidence is recognised by name, and its found flag is saved at
                            // once. This changes how InitScene builds the next round and, for
                            // phase 0, skips the intro and puzzle.
                            if(mainEvidences[currentPhase].evidence.name == clickedObject.name)
                            {
                                PlayerPrefs.SetInt(this.sceneID + mainEvidences[currentPhase].evidence.name, 1);
                                AudioManager.Instance.PlayMainEvidenceFound();
                                StartCoroutine(CollectItem(clickedObject, true));
                                
                            }
                            else
                            {
                                AudioManager.Instance.PlayEvidenceFound();
                                StartCoroutine(CollectItem(clickedObject, false));
                            }

                            AdManager.CheckIfVideoAvailable();
                        }
                        
                        collectedObjects.Add(clickedObject);
                        // The button slot showing the clicked item.
                        int index = itemButtonsNames.IndexOf(clickedObject.name);                        

                        collectedItemNumberDisplay.text = collectedObjects.Count + "/" + currentItems.Count;

                        AddPoints();

                        // With five buttons, for example, lastCollectableItem starts at 4.
                        // Collections 1 to 10 refill their button (5 to 14 are below 15),
                        // collections 11 to 14 fade their button out, and the 15th ends the scene.
                        if (collectedObjects.Count < currentItems.Count)
                        {
                            currentItems[index].enabled = false;
                            lastCollectableItem++;

                            if (lastCollectableItem < currentItems.Count)
                            {
                                //animate to throw back
                                itemButtons[index].enabled = true;
                                itemButtons[index].Play("ScaleUpAndDown", 0, 0);
                                // The bounce plays while ChangeButtonText waits, then the button
                                // shows the next queued item.
                                StartCoroutine(ChangeButtonText(itemButtonDisplays[index], index));
                            }
                            else
                            {
                                itemButtons[index].enabled = true;
                                itemButtons[index].Play("ButtonFadeOut", 0, 0);
                                // The queue is empty, so the button fades and is hidden.
                                StartCoroutine(DeactivateButton(itemButtons[index].gameObject));
                            }
                        }
                        else
                        {
                            itemButtons[index].enabled = true;
                            itemButtons[index].Play("ButtonFadeOut", 0, 0);
                            StartCoroutine(DeactivateButton(itemButtons[index].gameObject));
                            // Last item: the button fades, the clock stops and the done menu
                            // follows.
                            CancelInvoke("TimerTick");
                            StartCoroutine(SceneDone());
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// The 0.7 second delay lets the fade animation finish before the button is hidden.
    /// </summary>
    IEnumerator DeactivateButton(GameObject button)
    {
        yield return new WaitForSeconds(0.7f);
        button.SetActive(false);
    }

    /// <summary>
    /// Waits a second, locks zoom, and waits for the intro menu to close before showing the done
    /// menu with the score.
    /// </summary>
    IEnumerator SceneDone()
    {
        CancelInvoke("TimerTick");
        yield return new WaitForSeconds(1);
        Zoom.canZoom = false;
        startTimer = false;
        yield return new WaitWhile(() => { return MainMenuCotrol.Instance.sceneIntroMenu.activeSelf; });
        MainMenuCotrol.Instance.ShowSceneDoneMenu(sceneID,currentPoints);
    }

    /// <summary>
    /// Grows the object toward 1.5 scale for the first 0.25 seconds at 5 units per second, then
    /// shrinks it to zero. Afterwards it hides the object, reports main evidence, clears a matching
    /// hint and reopens clicking.
    /// </summary>
    IEnumerator CollectItem(Transform tToScale, bool isMainEvidence = false)
    {
        if(tToScale.GetComponent<Animator>())
        {
            // A running Animator would overwrite the scale each frame.
            tToScale.GetComponent<Animator>().enabled = false;
        }
        animTimer = 0;
        // MoveTowards lands exactly on its target, so the exact comparison ends the loop.
        while(tToScale.localScale != Vector3.zero)
        {
            animTimer += Time.deltaTime;
            if(animTimer<0.25f)
            {
                tToScale.localScale = Vector3.MoveTowards(tToScale.localScale, upScale, 5 * Time.deltaTime);
            }
            else
            {
                tToScale.localScale = Vector3.MoveTowards(tToScale.localScale, Vector3.zero, 5 * Time.deltaTime);
            }
            yield return oneFrame;
        }
        tToScale.gameObject.SetActive(false);
        if(isMainEvidence)
        {
            MainMenuCotrol.Instance.NewMainEvidenceFound(tToScale.GetComponent<SpriteRenderer>().sprite);
        }

        if (hintActive && hintObject == tToScale.gameObject)
        {
            hintObject = null;
            hintActive = false;
        }
        canClickObject = true;
    }

    /// <summary>
    /// Reads lastCollectableItem after the delay, when Update has already advanced it to the next
    /// queued item. Enabling that item's collider makes it clickable.
    /// </summary>
    IEnumerator ChangeButtonText(Text display, int index)
    {
        yield return new WaitForSeconds(0.5f);
        display.text = TextManager.GetText(currentItems[lastCollectableItem].name);
        itemButtonsNames[index] = currentItems[lastCollectableItem].name;
        currentItems[lastCollectableItem].enabled = true;
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle: Random.Range with ints excludes its maximum, so r is in [i,
    /// last - 1]. An empty list is left as is.
    /// </summary>
    static void Shuffle<T>(List<T> array)
    {
        var last = array.Count;
        for (int i = 0; i < last; ++i)
        {
            var r = i + UnityEngine.Random.Range(0, last - i);
            T temp = array[r];
            array[r] = array[i];
            array[i] = temp;
        }
    }
    
    public void GoHome()
    {
        CancelInvoke("TimerTick");
        currentPoints = 0;
        MainMenuCotrol.Instance.GoHome();
    }

    /// <summary>
    /// Each item earns 10000 points while the clock is under a minute and 5000 after: at 00:59 it
    /// gives 10000, and at 01:00 it gives 5000.
    /// </summary>
    void AddPoints()
    {
        if(timer < oneMinute)
        {
            currentPoints += 10000;
        }
        else
        {
            currentPoints += 5000;
        }
        pointsDisplay.text = currentPoints.ToString();
    }

    /// <summary>
    /// Puts the first itemButtons.Count items on the buttons and enables their colliders. Needs at
    /// least that many currentItems, and itemButtonsNames must be empty first because names are
    /// appended (InitScene clears it).
    /// </summary>
    public void ActivateButtonsAndItems()
    {
        for (int i = 0; i<itemButtons.Count; i++)
        {
            currentItems[i].enabled = true;
            itemButtons[i].Play("DefaultState",0,0);
            lastCollectableItem = i;
            itemButtonsNames.Add(currentItems[i].name);
            itemButtonDisplays[i].text = TextManager.GetText(currentItems[i].name);
            // The Animator stays off so the button holds its default look until its item is
            // collected.
            itemButtons[i].enabled = false;
            itemButtons[i].gameObject.SetActive(true);
            itemButtons[i].GetComponent<RectTransform>().localScale = Vector3.one;
        }
    }

    /// <summary>
    /// The clock pauses while the intro menu is showing. TimeSpan.Minutes runs 0 to 59, so the
    /// display wraps after 59:59.
    /// </summary>
    private void TimerTick()
    {
        if(!MainMenuCotrol.Instance.sceneIntroMenu.activeSelf)
        {
            timer = timer.Add(oneSecond);
            timerDisplay.text = string.Format("{0:00}:{1:00}", timer.Minutes, timer.Seconds);
        }
    }

    /// <summary>
    /// Tries a random button first, then the first button in order that is visible and fully scaled
    /// (x &gt; 0.98, not mid-animation). It highlights that button's scene object with the hint
    /// material, glow and hint animator.
    /// </summary>
    public void UseHint()
    {
        var randomObjectNameNumber = UnityEngine.Random.Range(0, itemButtons.Count);
        hintActive = true;
        if(itemButtons[randomObjectNameNumber].gameObject.activeSelf)
        {
            if(itemButtons[randomObjectNameNumber].transform.localScale.x>0.98f)
            {
                // Transform.Find looks up the item by name among the scene object's children.
                var newObj = currentScene.transform.Find(itemButtonsNames[randomObjectNameNumber]).gameObject;
                newObj.GetComponent<SpriteRenderer>().material = hintMat;
                newObj.AddComponent<SpriteGlowEffect>();
                if(!newObj.GetComponent<Animator>())
                {
                    newObj.AddComponent<Animator>().runtimeAnimatorController = hintAnimatorController;
                }
                else
                {
                    newObj.GetComponent<Animator>().runtimeAnimatorController = hintAnimatorController;
                }
                hintObject = newObj;
                
                // Copies the glow settings from the preset component.
                var glow = newObj.GetComponent<SpriteGlowEffect>();
                glow.GlowColor = spriteGlowPreset.GlowColor;
                glow.GlowBrightness = spriteGlowPreset.GlowBrightness;
                glow.OutlineWidth = spriteGlowPreset.OutlineWidth;
                glow.AlphaThreshold = spriteGlowPreset.AlphaThreshold;
                glow.DrawOutside = spriteGlowPreset.DrawOutside;
                glow.EnableInstancing = spriteGlowPreset.EnableInstancing;
                return;
            }
        }
        for(int i = 0; i<itemButtons.Count; i++)
        {
            if(itemButtons[i].gameObject.activeSelf)
            {
                if(itemButtons[i].transform.localScale.x>0.98f)
                {
                    var newObj = currentScene.transform.Find(itemButtonsNames[i]).gameObject;
                    newObj.GetComponent<SpriteRenderer>().material = hintMat;
                    newObj.AddComponent<SpriteGlowEffect>();
                    if (!newObj.GetComponent<Animator>())
                    {
                        newObj.AddComponent<Animator>().runtimeAnimatorController = hintAnimatorController;
                    }
                    else
                    {
                        newObj.GetComponent<Animator>().runtimeAnimatorController = hintAnimatorController;
                    }
                    hintObject = newObj;


                    var glow = newObj.GetComponent<SpriteGlowEffect>();
                    glow.GlowColor = spriteGlowPreset.GlowColor;
                    glow.GlowBrightness = spriteGlowPreset.GlowBrightness;
                    glow.OutlineWidth = spriteGlowPreset.OutlineWidth;
                    glow.AlphaThreshold = spriteGlowPreset.AlphaThreshold;
                    glow.DrawOutside = spriteGlowPreset.DrawOutside;
                    glow.EnableInstancing = spriteGlowPreset.EnableInstancing;
                    break;
                }
            }
        }
    }
}
