/*
 * Drives a tap-through text overlay in three modes: the multi-page intro, a single tablet message
 * and a single new-witness message. Each Do method shows the display and has MainMenuCotrol
 * animate a text looked up through TextManager. It then hides the tap prompt and starts a
 * coroutine that waits for MainMenuCotrol.textAnimOn to clear, shows the prompt again and advances
 * counter. IntroMenuTap shows the next intro page or destroys the overlay. The mode flags are
 * static, so all instances share them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntroMenuScript : MonoBehaviour {

	[Header("Intro Menu")]
	public Text introTextDisplay;
	public GameObject tapToContinue;
	/// <summary>
	/// Index of the next intro page; ActivateTapToContinue advances it when a page finishes
	/// animating, not the tap itself.
	/// </summary>
	int counter;
	
	public string[]texts;
	public string tabletText;
	public string newWitnessText;

	private static bool isMainIntro;
	private static bool isTabletText;

	public void DoIntroScene(){
		counter = 0;
		// Records in PlayerPrefs that the intro has run.
		PlayerPrefs.SetInt("firstStartEver", 1);
		introTextDisplay.gameObject.SetActive(true);
		MainMenuCotrol.Instance.AnimateTextWrapper(introTextDisplay,TextManager.GetText( texts[counter]));
		tapToContinue.SetActive(false);
		isMainIntro = true;
		isTabletText = false;
		StartCoroutine(ActivateTapToContinue());
	}

	public void DoTabletText(){
		PlayerPrefs.SetInt("tabletTutorail", 1);
		introTextDisplay.gameObject.SetActive(true);
		MainMenuCotrol.Instance.AnimateTextWrapper(introTextDisplay,TextManager.GetText(tabletText));
		tapToContinue.SetActive(false);
		isMainIntro = false;
		isTabletText = true;
		StartCoroutine(ActivateTapToContinue());
	}

	public void DoNewWitnessText(){
		introTextDisplay.gameObject.SetActive(true);
		MainMenuCotrol.Instance.AnimateTextWrapper(introTextDisplay,TextManager.GetText(newWitnessText));
		tapToContinue.SetActive(false);
		isMainIntro = false;
		isTabletText = false;
		StartCoroutine(ActivateTapToContinue());
	}

	
	public void IntroMenuTap(){
		if(isMainIntro){
			// With three texts, DoIntroScene shows texts[0] and counter becomes 1; taps show
			// texts[1] and texts[2]. Once counter reaches 3, the next tap opens the daily reward
			// panel and destroys the overlay.
			if(counter < texts.Length){
			AudioManager.Instance.PlayClickSound();
			MainMenuCotrol.Instance.AnimateTextWrapper(introTextDisplay,TextManager.GetText(texts[counter]));
			tapToContinue.SetActive(false);
			StartCoroutine(ActivateTapToContinue());
			}else{
				MainMenuCotrol.Instance.dailyRewardPanel.SetActive(true);
				DestroyIntroMenu();
			}
		}else{
			DestroyIntroMenu();
		}
		
	}

	public void PlayClickSound(){
		AudioManager.Instance.PlayClickSound();
	}

	IEnumerator ActivateTapToContinue(){
		
		// Polled every frame until the shared animation flag is false.
		yield return new WaitWhile(() => MainMenuCotrol.textAnimOn);
		tapToContinue.SetActive(true);
		counter ++;
		
	}


	public void DestroyIntroMenu(){
		
		// The banner is shown only when the scene selection menu is active at the moment of
		// closing.
		if(MainMenuCotrol.Instance.sceneSelectionMenu.activeSelf){
			
			AdManager.ShowBanner();
		}
		
		
		// Closing the tablet message opens the drag tutorial before the overlay is destroyed.
		if(isTabletText){
			MainMenuCotrol.Instance.ShowDragTutorial();
		}
		Destroy(this.gameObject);
	}

	public void DestroyDragTutorial(){
		Destroy(gameObject);
	}

	 public void ShowDailyReward(){
		 MainMenuCotrol.Instance.dailyRewardPanel.SetActive(true);
	}
	
	
}
