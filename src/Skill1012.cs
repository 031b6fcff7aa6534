/*
 * Does nothing if there is no target or the animation cannot start. Otherwise it adds one step
 * with a checker centred on the target.
 */
using UnityEngine;

public class Skill1012
{
    /// <summary>
    /// Strikes the enemy troop FindTestEnemyTroop picks.
    /// </summary>
    public static void InitAttack(Troop hero)
    {
        Troop target = HeroActiveSkillHelper.FindTestEnemyTroop(!hero.isLeft);
        if (target != null && AnimState.Play(hero, new string[] { "skill" }, new float[] { -1 }))
        {
            ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(hero.troopId);
            Attack attackEntity = Attack._initAttack("", hero, target, 0.0f, 0.5f, Troop.DamageType.Normal, null, true);
            // Damage is the floored RealValue of damage and damage_add at hero.skillLv, as in the
            // other damaging skills.
            attackEntity.damage = Mathf.FloorToInt(ActiveSkillInfo.RealValue(skillInfo.damage, skillInfo.damage_add, hero.skillLv));

            AttackStep stepData = AttackStep.Obtain("", "VFX");
            // Unlike the other skills' checkers, this one gets no InitialTime call, and its step
            // gets no path.
            stepData.checker = DamageChecker.Obtain(DamageChecker.TargetType.Enemy, target, attackEntity.damage, false, DamageChecker.Type.OriginCircle, GlobalConfig.FloatList(0, 0, target._x, target._y));
            attackEntity.attackStep.Add(stepData);
        }
    }
}
