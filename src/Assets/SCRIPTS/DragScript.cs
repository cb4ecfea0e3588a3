/*
 * Lets a UI element be dragged with the pointer and dropped onto one of two targets. On press it
 * records the anchored position and snaps the element under the pointer; while dragging it keeps
 * following the pointer. On release, an "Evidence" object dropped near the lab reference, or a
 * "Witness" object dropped near the witness reference, is passed by name to
 * MainMenuCotrol.Instance.StartAnalysis. If that call accepts, the element jumps back to its press
 * position; otherwise it plays the wrong-choice sound and glides back to the home position
 * recorded in OnEnable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragScript : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// Static, so every instance shares it; the first Start to run finds the object named "Canvas"
	/// and later instances skip the lookup.
	/// </summary>
	private static Canvas canvas;
	Vector2 defaultPos;
	Vector2 startPos;

	void OnEnable () {
		// Home position is captured each time the object is enabled, and GoHome animates back to
		// it.
		defaultPos = GetComponent<RectTransform>().anchoredPosition;
	}

	void Start()
	{
		if (canvas == null)
		{
			canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
		}
	}

	public void OnPointerDown(PointerEventData eventData) {
		
		// Saved so that an accepted drop can restore the element at once.
		startPos = GetComponent<RectTransform>().anchoredPosition;
		
		Vector2 localPoint;
		// Converts the screen point into the canvas's local space through the main camera, then
		// into world space, so the element centres under the pointer.
		RectTransformUtility.ScreenPointToLocalPointInRectangle (canvas.transform as RectTransform, eventData.position, Camera.main, out localPoint);
		this.transform.position = canvas.transform.TransformPoint(localPoint);
	}

    public void OnDrag(PointerEventData eventData)
	{
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle (canvas.transform as RectTransform, eventData.position, Camera.main, out localPoint);
		this.transform.position = canvas.transform.TransformPoint(localPoint);
		
	}

	public void OnPointerUp(PointerEventData eventData) {
		
	//----------------------- LAB REFERENCE ---------------------------
		if(Vector2.Distance(transform.position,MainMenuCotrol.Instance.labRef.position) < 0.75f){
			if(tag == "Evidence"){
				if(MainMenuCotrol.Instance.StartAnalysis(name)){
					GetComponent<RectTransform>().anchoredPosition = startPos;
				}else{
					AudioManager.Instance.PlayWrongChoiceSound();
					StartCoroutine(GoHome());
				}
			}else{
				AudioManager.Instance.PlayWrongChoiceSound();
				StartCoroutine(GoHome());
			}
		}

	//----------------------- TABLET REFERENCE ---------------------------
		else if(Vector2.Distance(transform.position,MainMenuCotrol.Instance.witnessRef.position) < 0.75f){
			if(tag == "Witness"){
				if(MainMenuCotrol.Instance.StartAnalysis(name)){
					GetComponent<RectTransform>().anchoredPosition = startPos;
				}else{
					AudioManager.Instance.PlayWrongChoiceSound();
					StartCoroutine(GoHome());
				}
			}else{
				AudioManager.Instance.PlayWrongChoiceSound();
				StartCoroutine(GoHome());
			}
		}else{
			// Dropped away from both targets: it returns home silently.
			StartCoroutine(GoHome());
		}
	}

	IEnumerator GoHome(){
		RectTransform thisRectT = GetComponent<RectTransform>();
			while(thisRectT.anchoredPosition != defaultPos){
				// Moves up to 3000 anchored units a second; at 60 fps that is 50 per frame, so a
				// 500-unit gap closes in 10 frames. MoveTowards lands exactly on the target, which
				// ends the loop.
				thisRectT.anchoredPosition = Vector2.MoveTowards(thisRectT.anchoredPosition, defaultPos, Time.deltaTime * 3000f);
				yield return null;
			}
	}
}
