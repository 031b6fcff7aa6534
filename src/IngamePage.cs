/*
 * Scene-wide page component: Awake stores the instance in Instance, and onRoomSkill looks up a
 * player's sync data and fires the active skill of that player's boss troop, or does nothing if no
 * data is found.
 */
using UnityEngine;

public class IngamePage : MonoBehaviour
{
    public static IngamePage Instance;
    public SkillHud skill_hud = new SkillHud();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Fires the hero skill of that player.
    /// </summary>
    public void onRoomSkill(int playerID)
    {
        PlayerSyncData player = DFE.instance.GetPlayerSyncData(playerID);
        if (player != null)
        {
            HeroActiveSkillHelper.DoActiveSkill(player.boss);
        }
    }
}
