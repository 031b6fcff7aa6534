/*
 * Builds a single step whose checker is centred on the hero's position at setup. Its path ends on
 * the Time condition after distance, which is 3.
 */
using UnityEngine;

public class Skill1013
{
    /// <summary>
    /// A shock wave from the hero that damages each enemy its growing circle reaches.
    /// </summary>
    public static void InitAttack(Troop hero)
    {
        if (AnimState.Play(hero, new string[] { "skill" }, new float[] { -1 }))
        {
            float distance = 3.0f;
            ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(hero.troopId);
            Attack attackEntity = Attack._initAttack("", hero, null, 0.0f, 0.5f, Troop.DamageType.Normal, null, true);
            attackEntity.damage = Mathf.FloorToInt(ActiveSkillInfo.RealValue(skillInfo.damage, skillInfo.damage_add, hero.skillLv));

            AttackStep stepData = AttackStep.Obtain("", "VFX");
            // The direction is Vector2.right whichever side the hero is on, unlike the path in
            // Skill1005.
            stepData.path = AttackPath.Obtain(AttackPath.Type.Line, null, Vector2.right, 0, AttackPath.EndCondition.Time, GlobalConfig.FloatList(distance));
            // area / distance gives the checker's second value; for example, area 4.5 yields 1.5.
            // The target type follows hero.isLeft, as in the other area skills.
            stepData.checker = DamageChecker.Obtain(hero.isLeft ? DamageChecker.TargetType.Ally : DamageChecker.TargetType.Enemy, null, attackEntity.damage, false, DamageChecker.Type.OriginCircle, GlobalConfig.FloatList(0, skillInfo.area / distance, hero._x, hero._y));
            stepData.checker.InitialTime(true, 0.0f, false);
            attackEntity.attackStep.Add(stepData);
        }
    }
}
