/*
 * Builds a one-step attack on the closest enemy hero. The skill is skipped entirely if there is no
 * such hero or the animation cannot start.
 */
using UnityEngine;

public class Skill1010
{
    /// <summary>
    /// Silences the closest enemy hero for the skill's time and damages it.
    /// </summary>
    public static void InitAttack(Troop hero)
    {
        Troop enemy = HeroActiveSkillHelper.FindClosedEnemyHero(hero);
        if (enemy != null && AnimState.Play(hero, new string[] { "skill" }, new float[] { -1 }))
        {
            ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(hero.troopId);
            Attack attackEntity = Attack._initAttack("", hero, enemy, 0.0f, 0.5f, Troop.DamageType.Normal, null, true);
            attackEntity.damage = Mathf.FloorToInt(ActiveSkillInfo.RealValue(skillInfo.damage, skillInfo.damage_add, hero.skillLv));

            AttackStep stepData = AttackStep.Obtain("", "VFX");
            // The checker sits at the enemy's position at setup, and no path is set for this step.
            stepData.checker = DamageChecker.Obtain(DamageChecker.TargetType.Enemy, enemy, attackEntity.damage, false, DamageChecker.Type.OriginCircle, GlobalConfig.FloatList(0, 0, enemy._x, enemy._y));
            stepData.checker.InitialTime(true, 0.0f, false);
            stepData.handler = HeroActiveSkillHelper.SkillSilence;
            // The handler parameter is the time value from paramDic, or 0 when the key is absent.
            stepData.handlerParam = skillInfo.paramDic.GetValue<float>("time", 0);
            attackEntity.attackStep.Add(stepData);
        }
    }
}
