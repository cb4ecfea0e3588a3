/*
 * Animates a chain of progress stars: each star fills its Image from points saved in PlayerPrefs
 * and hands any points beyond its own diff to nextStar. PlayerPrefs holds, per scene and star
 * name, the star's progress and a completed flag, plus a per-scene count of completed stars. The
 * coroutine also feeds the points-until-next-star display of MainMenuCotrol.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StarControl : MonoBehaviour
{
    public Image fill;
    public StarControl nextStar;

    public int startPoints;
    public int pointsReq;
    public int diff;

    public void AddPoints(string scene, int totalPoints)
    {
        // A completed star is drawn full and passes the total minus its diff on. Otherwise the
        // coroutine starts only on an active object, since Unity cannot start one on an inactive
        // GameObject.
        if (PlayerPrefs.HasKey(scene + this.gameObject.name))
        {
            fill.fillAmount = 1;
            if (nextStar != null)
            {
                totalPoints -= diff;
                nextStar.AddPoints(scene, totalPoints);
            }

        }
        else if (this.gameObject.activeSelf)
        {
            StartCoroutine(LerpPointsAndFill(scene, totalPoints));
        }
    }

    IEnumerator LerpPointsAndFill(string scene, int points)
    {
        var currentPoints = PlayerPrefs.GetInt("currentPoints" + scene + this.gameObject.name);
        var overflow = 0;
        // The points argument is a chain total, so the star's saved progress is removed first.
        // With diff 5000, saved 2000 and points 10000, 8000 remains and the star completes with
        // overflow 5000. The fill starts at 0.4 and rises in 1000-point steps over 3000, and the
        // remaining 5000 goes to nextStar.
        points -= currentPoints;
        if (points >= diff - currentPoints)
        {
            overflow = points - (diff - currentPoints);

            var totalStars = PlayerPrefs.GetInt(scene + "totalStars");
            totalStars++;
            PlayerPrefs.SetInt(scene + "totalStars", totalStars);
            PlayerPrefs.Save();

        }
        float startFill = (float)currentPoints / diff;
        fill.fillAmount = startFill;

        if (points < diff - currentPoints)
        {
            PlayerPrefs.SetInt("currentPoints" + scene + this.gameObject.name, currentPoints + points);
            int counter = 0;
            MainMenuCotrol.pointsUntilNextStar = diff - currentPoints;
            while (counter < points)
            {
                counter += 1000;
                MainMenuCotrol.Instance.RefreshPointsUntilNextStarDisplay();
                fill.fillAmount = startFill + (float)counter / diff;
                yield return null;
            }

                
        }
        else
        {

            // Saving full progress and the completed flag here lets a later AddPoints skip this
            // star.
            PlayerPrefs.SetInt("currentPoints" + scene + this.gameObject.name, diff);
            PlayerPrefs.SetInt( scene + this.gameObject.name, 1);
            int counter = 0;
            int nonOverflow = points - overflow;
            MainMenuCotrol.pointsUntilNextStar = nonOverflow;
            while (counter < nonOverflow)
            {
                counter += 1000;
                MainMenuCotrol.Instance.RefreshPointsUntilNextStarDisplay();
                fill.fillAmount = startFill + (float)counter / diff;
                yield return null;
            }

            if (nextStar != null)
            {
                if (nextStar.gameObject.activeSelf)
                {
                    nextStar.AddPoints(scene, overflow);
                }
            }
        }
    }

}
