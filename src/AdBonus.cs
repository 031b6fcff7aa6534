public class AdBonus
{
    public int type;

    public AdBonus(int type)
    {
        this.type = type;
    }

    /// <summary>
    /// The rewarded video that pays this bonus is loaded.
    /// </summary>
    public bool IsAdReady()
    {
        return AdBridge.isRewardedVideoReady;
    }
}
