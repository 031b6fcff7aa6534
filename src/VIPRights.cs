/// <summary>
/// Lists VIP rights; its single member is no_ad.
/// </summary>
public enum VIPRights
{
    no_ad,
}
