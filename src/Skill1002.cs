/*
 * Builds the charge attack as two steps, hide and then strike, run in the order they are added.
 * Nothing happens if no enemy hero is found or the skill_ready animation cannot start.
 */
using UnityEngine;

public class Skill1002
{
    /// <summary>
    /// Charge attack: the hero hides in a flash, lands beside the closest enemy hero and strikes round it.
    /// </summary>
    public static void InitAttack(Troop hero)
    {
        Troop enemy = HeroActiveSkillHelper.FindClosedEnemyHero(hero);
        if (enemy != null && AnimState.Play(hero, new string[] { "skill_ready" }, new float[] { 0.3f }))
        {
            ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(hero.troopId);
            Attack attackEntity = Attack._initAttack("", hero, enemy, 0.0f, 0.3f, Troop.DamageType.Normal, null, true);
            attackEntity.damage = Mathf.FloorToInt(ActiveSkillInfo.RealValue(skillInfo.damage, skillInfo.damage_add, hero.skillLv));
            AnimObj vfx = AnimObj.Init("VFX", "skill_charge", hero._x, hero._y, hero.z, -1f);
            // The effect is created at setup but kept hidden; the step callbacks pass it to
            // SkillHideIn and SkillHideOut.
            vfx.gameObject.SetActive(false);

            AttackStep hide = AttackStep.Obtain("", "VFX");
            hide.path = AttackPath.Obtain(AttackPath.Type.Line, enemy, Vector2.right, 0, AttackPath.EndCondition.Time, GlobalConfig.FloatList(0.5f));
            hide.onStartStep = (atkEntity) =>
            {
                HeroActiveSkillHelper.CreateFlashVFX(hero, new float[] { 0.5f, 0, 0 });
                HeroActiveSkillHelper.SkillHideIn(hero, vfx);
            };
            AttackStep strike = AttackStep.Obtain("", "VFX");
            strike.onStartStep = (atkEntity) =>
            {
                // The hero lands one unit on the near side of the enemy. Example: with the enemy
                // at x 4, a left hero goes to 3 and a right hero goes to 5.
                hero._x = enemy._x + (hero.isLeft ? -1 : 1);
                hero._y = enemy._y;
                // The checker is built here, after the move, so its centre is the landing point
                // and not where the hero stood at setup. Its target type follows hero.isLeft.
                strike.checker = DamageChecker.Obtain(hero.isLeft ? DamageChecker.TargetType.Ally : DamageChecker.TargetType.Enemy, null, atkEntity.damage, false, DamageChecker.Type.OriginCircle, GlobalConfig.FloatList(skillInfo.area, 0, hero._x, hero._y));
                HeroActiveSkillHelper.SkillHideOut(hero, vfx);
            };
            attackEntity.attackStep.Add(hide);
            attackEntity.attackStep.Add(strike);
        }
    }
}
