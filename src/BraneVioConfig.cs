/// <summary>
/// Static feature flags: extra bonus starts on and both sharing flags start off.
/// </summary>
public class BraneVioConfig
{
    public static bool ShowExtraBonus = true;
    public static bool ShareEnable = false;
    public static bool WechatShareEnable = false;
}
