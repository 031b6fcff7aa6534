/*
 * Builds a single-step attack on one random enemy troop within skillInfo.area of the hero. The
 * path ends on Time after 0.5, and the checker is centred on the target.
 */
using UnityEngine;

public class Skill1004
{
    /// <summary>
    /// Sword spirit: strikes a random enemy troop within the skill's area of the hero.
    /// </summary>
    public static void InitAttack(Troop hero)
    {
        if (AnimState.Play(hero, new string[] { "skill" }, new float[] { -1 }))
        {
            ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(hero.troopId);
            // The search runs after the animation has started, so with no enemy in range the hero
            // still plays skill but no attack is made.
            Troop target = HeroActiveSkillHelper.FindRandomEnemyTroopInRange(!hero.isLeft, new Vector2(hero._x, hero._y), skillInfo.area);
            if (target == null) { return; }
            Attack attackEntity = Attack._initAttack("", hero, target, 0.0f, 0.5f, Troop.DamageType.Normal, null, true);
            attackEntity.damage = Mathf.FloorToInt(ActiveSkillInfo.RealValue(skillInfo.damage, skillInfo.damage_add, hero.skillLv));
            // The sword effect is placed at the target and kept hidden; the start callback shows
            // it and the finish callback hides it again.
            AnimObj sword = AnimObj.Init("VFX", "sword_spirit", target._x, target._y, hero.z, -1f);
            sword.gameObject.SetActive(false);

            AttackStep stepData = AttackStep.Obtain("", "VFX");
            stepData.path = AttackPath.Obtain(AttackPath.Type.Line, target, Vector2.right, 0, AttackPath.EndCondition.Time, GlobalConfig.FloatList(0.5f));
            stepData.checker = DamageChecker.Obtain(DamageChecker.TargetType.Enemy, target, attackEntity.damage, false, DamageChecker.Type.OriginCircle, GlobalConfig.FloatList(1, 0, target._x, target._y));
            stepData.checker.InitialTime(true, 0.0f, false);
            stepData.onStartStep = (atkEntity) => HeroActiveSkillHelper.SkillAnimOn(target, sword);
            stepData.onFinishStep = (atkEntity) => HeroActiveSkillHelper.SkillAnimOff(target, sword);
            attackEntity.attackStep.Add(stepData);
        }
    }
}
