public class AdBonus
{
    public AdBonus(int type)
    {
    }

    /// <summary>
    /// The rewarded video that pays this bonus is loaded.
    /// </summary>
    public bool IsAdReady()
    {
        return AdBridge.isRewardedVideoReady;
    }
}
