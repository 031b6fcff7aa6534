public class Skill1008
{
    /// <summary>
    /// Thunder clap: the room master strikes random enemy troops; other clients get the strikes from the room.
    /// </summary>
    public static void InitAttack(Troop hero)
    {
        if (AnimState.Play(hero, new string[] { "skill" }, new float[] { -1 }) && RoomData.isRoomMaster)
        {
            ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(hero.troopId);
            int damage = UnityEngine.Mathf.FloorToInt(ActiveSkillInfo.RealValue(skillInfo.damage, skillInfo.damage_add, hero.skillLv));
            for (int i = 0; i < skillInfo.paramDic.GetValue<int>("count", 1); i++)
            {
                Troop target = HeroActiveSkillHelper.FindRandomEnemyTroop(!hero.isLeft);
                if (target != null)
                {
                    Attack.InitAttackLightning(hero, target, damage, skillInfo.paramDic.GetValue<float>("time", 0), skillInfo.area);
                }
            }
        }
    }
}
