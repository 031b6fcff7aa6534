/*
 * Builds one moving area step. Its line path heads right for a left hero and left otherwise, and
 * it ends on the Time condition after distance, which is 3.
 */
using UnityEngine;

public class Skill1005
{
    /// <summary>
    /// Dragon: flies across the field with the camera on it, damaging each enemy its widening front reaches.
    /// </summary>
    public static void InitAttack(Troop hero)
    {
        if (AnimState.Play(hero, new string[] { "skill_ready", "skill" }, new float[] { -1, -1 }))
        {
            float distance = 3.0f;
            ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(hero.troopId);
            Attack attackEntity = Attack._initAttack("", hero, null, 0.0f, 1.0f, Troop.DamageType.Normal, null, true);
            attackEntity.damage = Mathf.FloorToInt(ActiveSkillInfo.RealValue(skillInfo.damage, skillInfo.damage_add, hero.skillLv));
            // Camera focus is switched on here and switched off by the step's finish callback.
            attackEntity.SetCameraFocus(true, 0.5f, 0.06f);

            AttackStep stepData = AttackStep.Obtain("", "VFX");
            // area / distance is both the path's fourth argument and the checker's second value.
            // Example: area 6 gives 2 for each.
            stepData.path = AttackPath.Obtain(AttackPath.Type.Line, null, hero.isLeft ? Vector2.right : Vector2.left, skillInfo.area / distance, AttackPath.EndCondition.Time, GlobalConfig.FloatList(distance));
            // The target type follows hero.isLeft, Ally for a left hero and Enemy otherwise, and
            // the circle starts at the hero's position at setup.
            stepData.checker = DamageChecker.Obtain(hero.isLeft ? DamageChecker.TargetType.Ally : DamageChecker.TargetType.Enemy, null, attackEntity.damage, false, DamageChecker.Type.OriginCircle, GlobalConfig.FloatList(0, skillInfo.area / distance, hero._x, hero._y));
            stepData.checker.InitialTime(true, 0.0f, false);
            stepData.onFinishStep = (atkEntity) => HeroActiveSkillHelper.SkillCameraFollowOff(hero, atkEntity);
            attackEntity.attackStep.Add(stepData);
        }
    }
}
