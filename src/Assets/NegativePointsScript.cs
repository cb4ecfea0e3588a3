using UnityEngine;
using System.Collections;
/** <summary>
  * It is used to visualize negative points on the screen during BE IT Corrupt mini game.
  * Usually happens when user clicks on corrupt or needed folder.
  * In a suspect game displays alert about removing the suspect.
  * </summary>*/
public class NegativePointsScript : MonoBehaviour {
   [Tooltip("Use this to share WaitForEndOfFrame instance. This minimalizes garbage collection.")]
   private static WaitForEndOfFrame oneFrame;
   private void Start() {
      if(oneFrame == null)
         oneFrame = new WaitForEndOfFrame();
      StartCoroutine(DoAnim());
   }
   private IEnumerator DoAnim() {
      Vector3 targetPos = new Vector3(transform.position.x, transform.position.y + 1.5f, 0);
      while(transform.localScale != Vector3.zero) {
         transform.position = Vector3.MoveTowards(transform.position, targetPos, 2.0f * Time.deltaTime);
         transform.localScale= Vector3.MoveTowards(transform.localScale, Vector3.zero, 1.0f * Time.deltaTime);
         yield return oneFrame;
      }
      Destroy(gameObject);
   }
}
