using UnityEngine;
using System.Collections.Generic;
/** <summary>
  * One of the main scripts in this game. It is attached to each scene (each mini game).
  * Contains all the information about the scene and about the evidence/clue system.
  * Values are set in Unity editor in the inspector panel.
  * Iside of mini games SceneData is most defining script.
  * </summary>*/
public class SceneData : MonoBehaviour {
   [Tooltip("Background music of this scene.")]
   public BgMusicEnum myBgMusic;
   [Tooltip("Scene type - information scene (based on the default text from main menu) or puzzle mini game or usb mini game.")]
   public string sceneID;
   [TextArea(3, 10), Tooltip("This text is displayed after the user enters scene.")]
   public string sceneIntroduction;
   [Tooltip("List of evidence on the scene that user has to lay off to finish the game.")]
   public List<MainEvidence> mainEvidences;
   [Tooltip("List of the collision boxes. Each box behaves like one clue on the scene.")]
   public List<BoxCollider> collectableItems;
   [Tooltip("How many pieces in width and height the puzzle image has.")]
   public int puzzleWidth, puzzleHeight;
   public Suspect[] suspects;
   [HideInInspector]
   public static string onClueFound = "Congratiulations you found new clue!";
}
/// <summary>
/// Clue/Evidence class used in the SceneData.
/// </summary>
[System.Serializable]
public class MainEvidence {
   [Tooltip("Price that has to be paid to analyse ")]
   public int analysisPrice;
   public BoxCollider evidence;
   [TextArea(3, 15)]
   public string[] onAnalysed;
}
/// <summary>
/// Suspect class used in the SceneData.
/// </summary>
[System.Serializable]
public class Suspect {
   [Tooltip("Is this suspect guilty or not?")]
   public bool isGuilty;
   [Tooltip("What is the icon of the suspects? It is visible in suspect logic mini game.")]
   public Sprite icon;
   public string name;
}
