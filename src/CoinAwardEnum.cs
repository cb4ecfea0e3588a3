/// <summary>
/// Four named outcomes: Error is 0, then PurchaseCompleted, VideoCompeted, HintsBought.
/// </summary>
public enum CoinAwardEnum
{
    Error,
    PurchaseCompleted,
    VideoCompeted,
    HintsBought
}
