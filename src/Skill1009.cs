/*
 * Builds one attack with count steps, 1 by default. Each step is a line path that ends on Time
 * after 0.2, and its target and checker are chosen only when the step starts.
 */
using UnityEngine;

public class Skill1009
{
    /// <summary>
    /// Gate of Babylon: one blade after another, each at a random enemy troop.
    /// </summary>
    public static void InitAttack(Troop hero)
    {
        if (AnimState.Play(hero, new string[] { "skill" }, new float[] { -1 }))
        {
            ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(hero.troopId);
            Attack attackEntity = Attack._initAttack("", hero, null, 0.0f, 0.5f, Troop.DamageType.Normal, null, true);
            attackEntity.damage = Mathf.FloorToInt(ActiveSkillInfo.RealValue(skillInfo.damage, skillInfo.damage_add, hero.skillLv));
            for (int i = 0; i < skillInfo.paramDic.GetValue<int>("count", 1); i++)
            {
                AttackStep stepData = AttackStep.Obtain("", "VFX");
                stepData.path = AttackPath.Obtain(AttackPath.Type.Line, null, Vector2.right, 0, AttackPath.EndCondition.Time, GlobalConfig.FloatList(0.2f));
                stepData.onStartStep = (atkEntity) =>
                {
                    // Picking at start means each blade aims at a troop that is present at that
                    // moment. Earlier picks are not excluded, so two blades can hit the same
                    // troop.
                    Troop target = HeroActiveSkillHelper.FindRandomEnemyTroop(!hero.isLeft);
                    // If no enemy is found, this callback sets no checker for the step.
                    if (target == null) { return; }
                    // Damage comes from atkEntity.damage, the value set on the attack at setup.
                    stepData.checker = DamageChecker.Obtain(DamageChecker.TargetType.Enemy, target, atkEntity.damage, false, DamageChecker.Type.OriginCircle, GlobalConfig.FloatList(0, 0, target._x, target._y));
                    stepData.checker.InitialTime(true, 0.0f, false);
                };
                attackEntity.attackStep.Add(stepData);
            }
        }
    }
}
