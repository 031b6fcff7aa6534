using System.Collections.Generic;

public class Skill1011
{
    /// <summary>
    /// The room master summons skull knights, each at a random enemy troop; other clients get them from the room.
    /// </summary>
    public static void InitAttack(Troop hero)
    {
        if (AnimState.Play(hero, new string[] { "skill" }, new float[] { -1 }) && RoomData.isRoomMaster)
        {
            ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(hero.troopId);
            List<int> targets = new List<int>();
            List<int> troops = new List<int>();
            for (int i = 0; i < skillInfo.paramDic.GetValue<int>("count", 1); i++)
            {
                Troop target = HeroActiveSkillHelper.FindRandomEnemyTroop(!hero.isLeft);
                targets.Add(target == null ? 0 : target.netId);
                troops.Add(DFE.instance.NextNetId());
            }
            HeroActiveSkillHelper.SyncSkillEntity(hero.playerID, targets.ToArray(), troops.ToArray());
        }
    }
}
