/*
 * Exposes a public method that plays the logo-in sound through AudioManager.
 */
using UnityEngine;

public class SplashAudioTrigger : MonoBehaviour
{
    public void PlayLogoInSound()
    {
        AudioManager.Instance.PlayLogoInSound();

    }
}
