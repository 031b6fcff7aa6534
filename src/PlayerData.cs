/// <summary>
/// Shared Singleton instance holding a player id, tzOffset and charge.
/// </summary>
public class PlayerData : Singleton<PlayerData>
{
    public int id;
    public int tzOffset;
    public int charge;
}
