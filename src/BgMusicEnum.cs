/// <summary>
/// Music choices; each value's number indexes AudioManager.bgMusicClips.
/// </summary>
public enum BgMusicEnum
{
    MainMenu,
    CarSiren
}
