/*
 * Lets the player drag puzzle pieces with pointer events and snaps a piece into place when it is
 * dropped near its starting position with zero rotation. Static fields shared by all pieces hold
 * the camera, the scatter bounds, a falling Z counter and the completion count, so InitScript must
 * run before any InitPiece, which records the home position and then scatters the piece. The hint
 * path moves one piece home and sets usingHint, which makes every piece ignore pointer input until
 * that move ends. When the count reaches the total, all pieces are destroyed through
 * PuzzleGenerator half a second later.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Collections;
/** <summary>
  * This script is attached to the each correct folder on the BE IT Secure mini game. Is is attached when whole puzzle image is split into 9 pices.
  * These pieces are instantiated from prefab. They have put into order in the UI and then folders are taken off on by one.
  * </summary>*/
public class PuzzleDragScript : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {
   [Tooltip("Original position of the piece."), HideInInspector]
   private Vector3 defaultPos;
   [Tooltip("Main camera of the screen."), HideInInspector]
   private static Camera mainCam;
   [Tooltip("Allowed position on the X and Y axis."), HideInInspector]
   private static Vector2 botLeft, topRight;
   [Tooltip("Sets Z position to be different form the previous ones."), HideInInspector]
   private static float lastZ;
   [Tooltip("Count of already in place pieces and total pieces."), HideInInspector]
   public static int piecesInPlace, totalPieces;
   [Tooltip("Is the whole puzzle in place."), HideInInspector]
   public static bool isPuzzleDone;
   [Tooltip("Use this to share WaitForEndOfFrame instance. This minimalizes garbage collection."), HideInInspector]
   private static WaitForEndOfFrame oneFrame;
   [Tooltip("Use this to prevent piece snapping to the cursor."), HideInInspector]
   private static Vector3 offset;
   [HideInInspector]
   public bool isInPlace;
   public static bool usingHint;
   
   /// <summary>
   /// Inits this script and sets boundaries of the possible positions and so on.
   /// </summary>
   /// <param name="_totalPices">How many total pices is there.</param>
   public static void InitScript(int _totalPices) {
      totalPieces = _totalPices;
      mainCam = Camera.main;
      // The bounds are the screen corners in world space scaled by 0.8 toward the world origin, so
      // scattered pieces stay inside the screen; for example a corner at (-5, -3) becomes (-4,
      // -2.4).
      botLeft = mainCam.ScreenToWorldPoint(Vector2.zero) * 0.8f;
      topRight = mainCam.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)) * 0.8f;
      // Starts at the same Z as a home position, and each press lowers it by 0.001 so the most
      // recently pressed piece always has a smaller Z than any earlier one.
      lastZ = 99;
      isPuzzleDone = false;
      piecesInPlace = 0;
      oneFrame = new WaitForEndOfFrame();
   }
   public void InitPiece() {
      defaultPos = transform.position;
      // Home Z is fixed at 99; the snap check compares only X and Y, so Z never affects whether a
      // piece counts as placed.
      defaultPos.z = 99;
      transform.position = new Vector3(Random.Range(botLeft.x, topRight.x), Random.Range(botLeft.y, topRight.y), defaultPos.z);
      isInPlace = false;
   }
   public void OnPointerDown(PointerEventData eventData) {
		if(!usingHint) {
         offset = transform.position - (mainCam.ScreenToWorldPoint(eventData.position));
         lastZ -= 0.001f;
         transform.position = new Vector3(transform.position.x, transform.position.y, lastZ);
      }
	}
   public void OnDrag(PointerEventData eventData) {
      if(!usingHint) {
         Vector3 cursorPos = mainCam.ScreenToWorldPoint(eventData.position) + offset;
         cursorPos.z = lastZ;
         transform.position = cursorPos;
      }
   }
   public void OnPointerUp(PointerEventData eventData) {
		if(!usingHint)
         CheckIfInPlace();
	}
   /// <summary>
   /// This method makes the piece aligned with the right place.
   /// </summary>
   /// <param name="isHint">This method is also called when using hint.</param>
   public void CheckIfInPlace(bool isHint = false) {
      // A piece counts as placed only with exactly zero rotation and its X/Y within 0.5 world
      // units of home; dropped 0.3 away it snaps, 0.6 away it stays loose.
      if(transform.eulerAngles == Vector3.zero && Vector2.Distance(transform.position, defaultPos) < 0.5f) {
         isInPlace = true;
         // With the collider off the piece gets no more pointer events, so it cannot be dragged
         // again or counted twice.
         GetComponent<BoxCollider2D>().enabled = false;
         if(!isHint)
            StartCoroutine(DoAnimation());
         else {
            // Z of 100 is behind the 99-and-lower Z used by loose pieces.
            transform.position = new Vector3(defaultPos.x, defaultPos.y, 100);
            AudioManager.Instance.PlayPuzzleTap();
         }
         // The count is shared by every piece and compared with the total set in InitScript.
         piecesInPlace++;
         if(piecesInPlace == totalPieces) {
            isPuzzleDone = true;
            AudioManager.Instance.PlayLogoInSound();
            // Destruction of all pieces is delayed by half a second after completion.
            Invoke("FinishPuzzle", 0.5f);
         }
      }
   }
   private void FinishPuzzle() {
      PuzzleGenerator.DestroyAllPieces();
   }
   public void UseHint() {
      usingHint = true;
      // Marked placed at once so UseHintForPuzzle cannot pick this piece again while it is still
      // moving.
      isInPlace = true;
      AdManager.FlurrySingle("UsedPuzzle");
      StartCoroutine(MoveInPlaceHint());
   }
   private IEnumerator MoveInPlaceHint() {
      transform.localScale = Vector3.one * 1.5f;
      transform.position = new Vector3(transform.position.x, transform.position.y, lastZ);
      Vector3 targetPos = new Vector3(defaultPos.x, defaultPos.y, lastZ);
      // Speed equals the starting distance, so the trip takes about one second however far the
      // piece is; 3 units away moves at 3 units per second.
      float speed = Vector3.Distance(transform.position, targetPos);
      while(transform.position != targetPos) {
         transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
         transform.localScale= Vector3.MoveTowards(transform.localScale, Vector3.one, 1.0f * Time.deltaTime);
         yield return oneFrame;
      }
      // After arrival the position equals home, so CheckIfInPlace(true) passes if the rotation is
      // zero and counts the piece; usingHint is cleared only afterwards so input resumes last.
      transform.position = defaultPos;
      transform.localScale = Vector3.one;
      CheckIfInPlace(true);
      usingHint = false;
   }
   private IEnumerator DoAnimation() {
      transform.localScale = Vector3.one * 1.25f;
      transform.position = new Vector3(transform.position.x, transform.position.y, lastZ);
      Vector3 targetPos = new Vector3(defaultPos.x, defaultPos.y, lastZ);
      while(transform.localScale != Vector3.one) {
         transform.position = Vector3.MoveTowards(transform.position, targetPos, 1.0f * Time.deltaTime);
         transform.localScale= Vector3.MoveTowards(transform.localScale, Vector3.one, 2.0f * Time.deltaTime);
         yield return oneFrame;
      }
      AudioManager.Instance.PlayPuzzleTap();
      transform.localScale = Vector3.one;
      transform.position = new Vector3(defaultPos.x, defaultPos.y, 100);
   }
}
