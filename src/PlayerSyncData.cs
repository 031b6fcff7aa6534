/// <summary>
/// Per-player battle data; IngamePage fires the active skill of the boss troop held here.
/// </summary>
public class PlayerSyncData
{
    public int playerID;
    public int pos;
    public bool isLeft;
    public int antiType;
    public int heroSkillLv;
    public Troop boss;
}
