using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyChallangeScript : MonoBehaviour {
	public Text rewardDisplay;
	public GameObject[] checkmarks;
	public Image rewardImgDisplay;
	public Image[] rewardDisplays;
	public int[] rewards;

	private int currentReward;
	private bool collected;
    

    public void OnEnable(){
		// This is read before the first-run seed below, so a first launch matches no day and
		// starts from reward 0.
		string dayCollected = PlayerPrefs.GetString("lastCollect");
		// More than one day since the last collection breaks the streak. E.g. Monday to Wednesday
		// is 2 days, and a week later the same weekday name no longer counts as collected.
		if(PlayerPrefs.HasKey("lastCollectDate") && (DateTime.Today - DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("lastCollectDate")))).Days > 1){
			dayCollected = string.Empty;
		}

        if(!PlayerPrefs.HasKey("lastCollect")){
			PlayerPrefs.SetString("lastCollect", (DateTime.Now.DayOfWeek - 1).ToString());
			Debug.Log(PlayerPrefs.GetString("lastCollect"));
			PlayerPrefs.Save();
        }
		

		if(dayCollected == System.DateTime.Now.DayOfWeek.ToString()){
			Debug.Log("same day");
			Destroy(gameObject);
			return;
		}

		switch (System.DateTime.Now.DayOfWeek)
		{
			//----------------------------------MONDAY---------------------------------------------
			case DayOfWeek.Monday:
				// Continue the streak only if the last collection was yesterday; any other day
				// restarts it.
				if(dayCollected == DayOfWeek.Sunday.ToString()){
					ShowPanel(false);
				}else{
					ShowPanel(true);
				}
				break;

			//----------------------------------TUESDAY---------------------------------------------
			case DayOfWeek.Tuesday:
				if(dayCollected == DayOfWeek.Monday.ToString()){
					ShowPanel(false);
				}else{
					ShowPanel(true);
				}
				break;

			//----------------------------------WEDNESDAY---------------------------------------------
			case DayOfWeek.Wednesday:
				if(dayCollected == DayOfWeek.Tuesday.ToString()){
					ShowPanel(false);
				}else{
					ShowPanel(true);
				}
				break;
			//----------------------------------THURSDAY---------------------------------------------
			case DayOfWeek.Thursday:
				if(dayCollected == DayOfWeek.Wednesday.ToString()){
					ShowPanel(false);
				}else{
					ShowPanel(true);
				}
				break;
			//----------------------------------FRIDAY---------------------------------------------

			case DayOfWeek.Friday:
				if(dayCollected == DayOfWeek.Thursday.ToString()){
					ShowPanel(false);
				}else{
					ShowPanel(true);
				}	
				break;

			//----------------------------------SATURDAYT---------------------------------------------
			case DayOfWeek.Saturday:
				if(dayCollected == DayOfWeek.Friday.ToString()){
					ShowPanel(false);
				}else{
					ShowPanel(true);
				}
				break;
			//----------------------------------SUNDAY---------------------------------------------
			case DayOfWeek.Sunday:
				if(dayCollected == DayOfWeek.Saturday.ToString()){
					ShowPanel(false);
				}else{
					ShowPanel(true);
				}	
				break;

			//----------------------------------DEFAULT----		
			default:
					print("Incorrect intelligence level.");
					break;

		}
    }

	private void ShowPanel(bool reset = false){
		

		for(int i = 0; i < checkmarks.Length; i++){
			checkmarks[i].SetActive(false);
		}

		// The index wraps to 0 after the last reward, so rewards must be non-empty and
		// rewardDisplays at least as long.
		if(reset || PlayerPrefs.GetInt("currentReward") >= rewards.Length){
			PlayerPrefs.SetInt("currentReward",0);
		}

		currentReward = PlayerPrefs.GetInt("currentReward"); 

		rewardDisplay.text = "x" + rewards[currentReward].ToString();

		rewardImgDisplay.sprite = rewardDisplays[currentReward].sprite;


		// One checkmark for each reward already collected in this streak.
		for(int i = 0; i < currentReward; i++){
			checkmarks[i].SetActive(true);
		}
	}

	public void CollectReward(){
		// Guards against a second tap before the deferred Destroy removes the object.
		if(collected == false){
			collected = true;
			PlayerPrefs.SetString("lastCollect",System.DateTime.Now.DayOfWeek.ToString());
			PlayerPrefs.SetString("lastCollectDate", DateTime.Today.ToBinary().ToString());
		
			// Amounts below 5 are granted as hints, others as coins.
			if(rewards[currentReward] < 5){
				MainMenuCotrol.Instance.AddHintsForDailyReward(rewards[currentReward]);
			}else{
				MainMenuCotrol.Instance.AddCoins(rewards[currentReward]);
			}
			// This may reach rewards.Length; ShowPanel wraps it back to 0.
			currentReward++;
			PlayerPrefs.SetInt("currentReward", currentReward);
			Destroy(gameObject);
		}
				
	}
}
