/*
 * Cuts a sprite's texture into a grid of pieces, places each at its cell over a preview sprite and
 * hands it to PuzzleDragScript, which scatters it. Pieces are held in a static list so
 * DestroyAllPieces can be called from PuzzleDragScript when the puzzle is complete, and each new
 * generation clears the previous set first. A hint spends one stored hint, saves the count in
 * PlayerPrefs and picks an unplaced piece for PuzzleDragScript to move home; with no hints left it
 * opens the hint shop instead.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
/** <summary>
  * This script splits image into 9 pieces (events enabled) and then aligns them in the right order.
  * After user obtains the correct folder the puzzle is automatically solved by one piece.
  * The loop continues until all pieces are in place.  
  * </summary>*/

public class PuzzleGenerator : MonoBehaviour {
   [Tooltip("The prefab of the piece. It is instantiated when puzzle is created.")]
	public PuzzleDragScript piecePrefab;
   [Tooltip("Transform of which pieces are children of.")]
   public Transform preview;
   [Tooltip("All pieces."), HideInInspector]
   private static List<PuzzleDragScript> pieces;
   [Tooltip("Updates hint display.")]
   public Text hintDisplay;

   public void GeneratePieces(int width, int height, Sprite tex) {
      if(pieces == null)
         pieces = new List<PuzzleDragScript>();
      hintDisplay.text = MainMenuCotrol.numberOfHints.ToString();
      DestroyAllPieces();
      Vector2 anchor = new Vector2(0.5f, 0.5f);
      Texture2D texture = tex.texture;
      // Integer division happens before rounding, so leftover pixels are dropped; 1000 pixels over
      // 3 columns gives 333, and the preview uses 999 pixels so cells line up with it.
      int tw = Mathf.RoundToInt(texture.width / width);
      int th = Mathf.RoundToInt(texture.height / height);
      SpriteRenderer rootSPR = preview.GetComponent<SpriteRenderer>();
      rootSPR.sprite = Sprite.Create(texture, new Rect(0, 0, width * tw, height * th), anchor, 100.0f);
      float minX = rootSPR.bounds.min.x;
      float minY = rootSPR.bounds.min.y;
      // The preview's world width is taken as twice its left edge's distance from zero, which
      // matches only when the preview is centred at the world origin.
      float absX = Mathf.Abs(minX) * 2;
      float absY = Mathf.Abs(minY) * 2;
      float dividerX = absX / width;
      float dividerY = absY / height;
      // Must run before the loop because InitPiece reads the bounds it sets.
      PuzzleDragScript.InitScript(width * height);
      for(int j = 0; j < width; j++)
      {
         for(int i = 0; i < height; i++)
         {
            PuzzleDragScript tile = Instantiate(piecePrefab);
            tile.transform.SetParent(preview);
            tile.transform.localScale = Vector3.one;
            // Column j and row i count from the texture's bottom-left, matching world positions
            // built upward from minX and minY.
            tile.GetComponent<SpriteRenderer>().sprite = Sprite.Create(texture, new Rect(j * tw, i * th, tw, th), anchor, 100);
            // Each piece sits at the centre of its cell; with minX -3 and dividerX 2, column 1
            // lands at -3 + 2 + 1 = 0.
            tile.transform.position = new Vector3(minX + j * dividerX + dividerX * 0.5f, minY + i * dividerY + dividerY * 0.5f, 0);
            // The collider lets the piece receive pointer events; CheckIfInPlace disables it once
            // the piece is placed.
            tile.gameObject.AddComponent<BoxCollider2D>();
            // InitPiece records this cell position as home before moving the piece to a random
            // spot.
            tile.InitPiece();
            pieces.Add(tile);
         }
      }
      gameObject.SetActive(true);
   }
   /// <summary>
   /// Destroys all pieces.
   /// </summary>
   public static void DestroyAllPieces() {
      if(pieces == null)
         return;
      for(int i = 0; i < pieces.Count; i++) {
         // Skips entries whose objects were already destroyed elsewhere.
         if(pieces[i] != null)
            Destroy(pieces[i].gameObject);
      }
      pieces.Clear();
   }
   public void RefreshHintsPublic() {
      hintDisplay.text = MainMenuCotrol.numberOfHints.ToString();
   }
   private void RefreshHintDisplay() {
      hintDisplay.text = MainMenuCotrol.numberOfHints.ToString();
      PlayerPrefs.SetInt("numberOfHints", MainMenuCotrol.numberOfHints);
      PlayerPrefs.Save();
   }
   /// <summary>
   /// Called when user presses "Hint" button. Moves puzzle piece to the right place (automatically solves the puzzle).
   /// </summary>
   public void UseHintForPuzzle() {
      // Ignored while a hint move is running, so only one piece moves at a time.
      if(PuzzleDragScript.usingHint)
         return;
      AdManager.CheckIfVideoAvailable();
      if(MainMenuCotrol.numberOfHints > 0) {
         // The hint is spent and saved before a piece is chosen; if every piece is already placed,
         // no piece moves.
         MainMenuCotrol.numberOfHints--;
         RefreshHintDisplay();
      }
      else {
         MainMenuCotrol.Instance.hintShopPanel.SetActive(true);
         Debug.Log("NO HINTS LEFT");
         return;
      }
      // Three random tries first, then a full scan from a randomly chosen end.
      int temp = Random.Range(0, pieces.Count);
      if(!pieces[temp].isInPlace) {
         pieces[temp].UseHint();
         return;
      }
      temp = Random.Range(0, pieces.Count);
      if(!pieces[temp].isInPlace) {
         pieces[temp].UseHint();
         return;
      }
      temp = Random.Range(0, pieces.Count);
      if(!pieces[temp].isInPlace) {
         pieces[temp].UseHint();
         return;
      }
      // The integer overload excludes the upper bound, so this gives 0 or 1.
      temp = Random.Range(0, 2);
      if(temp == 0) {
         for(int i = 0; i < pieces.Count; i++) {
            if(!pieces[i].isInPlace) {
               pieces[i].UseHint();
               return;
            }
         }
      }
      else {
         for(int i = pieces.Count - 1; i >= 0; i--) {
            if(!pieces[i].isInPlace) {
               pieces[i].UseHint();
               return;
            }
         }
      }
   }
}
