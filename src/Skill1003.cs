/*
 * Builds one attack in which each throw is a step: a line path to its troop that ends on Time
 * after 0.3, with a damage checker at that troop.
 */
using System.Collections.Generic;
using UnityEngine;

public class Skill1003
{
    /// <summary>
    /// Shuriken: one throw at each of up to count distinct random enemy troops.
    /// </summary>
    public static void InitAttack(Troop hero)
    {
        if (AnimState.Play(hero, new string[] { "skill" }, new float[] { -1 }))
        {
            ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(hero.troopId);
            Attack attackEntity = Attack._initAttack("", hero, null, 0.0f, 0.5f, Troop.DamageType.Normal, null, true);
            attackEntity.damage = Mathf.FloorToInt(ActiveSkillInfo.RealValue(skillInfo.damage, skillInfo.damage_add, hero.skillLv));
            List<Troop> targets = new List<Troop>();
            // count is read again on each pass and defaults to 1. Picked troops are passed in, and
            // a null or repeated pick ends the loop early. Example: count 3 with two enemies gives
            // two throws.
            for (int i = 0; i < skillInfo.paramDic.GetValue<int>("count", 1); i++)
            {
                Troop target = HeroActiveSkillHelper.FindRandomEnemyTroop(!hero.isLeft, targets);
                if (target == null || targets.Contains(target)) { break; }
                targets.Add(target);

                AttackStep stepData = AttackStep.Obtain("", "VFX");
                stepData.path = AttackPath.Obtain(AttackPath.Type.Line, target, Vector2.right, 0, AttackPath.EndCondition.Time, GlobalConfig.FloatList(0.3f));
                stepData.checker = DamageChecker.Obtain(DamageChecker.TargetType.Enemy, target, attackEntity.damage, false, DamageChecker.Type.OriginCircle, GlobalConfig.FloatList(0, 0, target._x, target._y));
                stepData.checker.InitialTime(true, 0.0f, false);
                stepData.onStartStep = (atkEntity) =>
                {
                    // The checker centre is moved to where the target stands when the throw
                    // starts, not where it stood at setup.
                    stepData.checker.checkParams[2] = target._x;
                    stepData.checker.checkParams[3] = target._y;
                    // Each lambda captures the target and stepData of its own pass, because both
                    // are declared inside the loop body.
                    ShurikenTrail trail = GameObjectPool.Instantiate<ShurikenTrail>("Particles/shuriken", DFE.instance.transform, hero.transform.position);
                    trail.Play(atkEntity, 0.3f);
                };
                attackEntity.attackStep.Add(stepData);
            }
        }
    }
}
