/*
 * Plays background music on one source and short effects on another, reached through the static
 * Instance that Awake sets. PlayMyAudio picks a clip by its BgMusicEnum value and loops it, while
 * each Play method fires one clip once on effectsSource. MuteAudio and EnableAudio switch both
 * sources together.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioSource musicSource;
    public AudioSource effectsSource;

    [Tooltip("One clip for each BgMusicEnum value, in its order.")]
    public AudioClip[] bgMusicClips;

    public AudioClip clickSound;
    public AudioClip wrongChoiceSound;
    public AudioClip arrestSound;
    public AudioClip addingCoinsSound;
    public AudioClip logoInSound;
    public AudioClip puzzleTapSound;
    public AudioClip superCollectSound;
    public AudioClip mainEvidenceFoundSound;
    public AudioClip evidenceFoundSound;

    void Awake()
    {
        Instance = this;
    }

    public void PlayMyAudio(BgMusicEnum music)
    {
        // The enum's value is the array index, so MainMenu takes bgMusicClips[0] and CarSiren
        // bgMusicClips[1].
        musicSource.clip = bgMusicClips[(int)music];
        musicSource.loop = true;
        musicSource.Play();
    }

    public void MuteAudio()
    {
        musicSource.mute = true;
        effectsSource.mute = true;
    }

    public void EnableAudio()
    {
        musicSource.mute = false;
        effectsSource.mute = false;
    }

    public void PlayClickSound() { effectsSource.PlayOneShot(clickSound); }
    public void PlayWrongChoiceSound() { effectsSource.PlayOneShot(wrongChoiceSound); }
    public void PlayArrestSound() { effectsSource.PlayOneShot(arrestSound); }
    public void PlayAddingCoinsSound() { effectsSource.PlayOneShot(addingCoinsSound); }
    public void PlayLogoInSound() { effectsSource.PlayOneShot(logoInSound); }
    public void PlayPuzzleTap() { effectsSource.PlayOneShot(puzzleTapSound); }
    public void PlaySuperCollectSound() { effectsSource.PlayOneShot(superCollectSound); }
    public void PlayMainEvidenceFound() { effectsSource.PlayOneShot(mainEvidenceFoundSound); }
    public void PlayEvidenceFound() { effectsSource.PlayOneShot(evidenceFoundSound); }
}
