public class Skill1006
{
    /// <summary>
    /// Falling stone: the room master picks the enemy troops a stone falls on; other clients get the stones
    /// from the room.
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
                    Attack.InitAttackMeteor(hero, target, damage);
                }
            }
        }
    }
}
