/*
 * Builds one step that moves along a line, right for a left hero and left otherwise, for time
 * seconds. It carries a damage checker, the SlowdownMoveSpeed handler and two tornado objects that
 * exist from step start to step finish.
 */
using System.Collections.Generic;
using UnityEngine;

public class Skill1007
{
    /// <summary>
    /// Tornado: two tornados sweep forward for the skill's time, damaging and slowing the moves of the enemies
    /// they reach.
    /// </summary>
    public static void InitAttack(Troop hero)
    {
        if (AnimState.Play(hero, new string[] { "skill" }, new float[] { -1 }))
        {
            ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(hero.troopId);
            // time defaults to 3. It sets the path's end time and the handler parameter, and it
            // divides area. Example: area 6 and time 3 give 2.
            float time = skillInfo.paramDic.GetValue<float>("time", 3);
            Attack attackEntity = Attack._initAttack("", hero, null, 0.0f, 0.5f, Troop.DamageType.Normal, null, true);
            attackEntity.damage = Mathf.FloorToInt(ActiveSkillInfo.RealValue(skillInfo.damage, skillInfo.damage_add, hero.skillLv));
            // The start callback fills this list and the finish callback hands it to
            // SkillTornadoHide; both callbacks share it through the closure.
            List<TornadoObj> tornados = new List<TornadoObj>();

            AttackStep stepData = AttackStep.Obtain("", "VFX");
            stepData.path = AttackPath.Obtain(AttackPath.Type.Line, null, hero.isLeft ? Vector2.right : Vector2.left, skillInfo.area / time, AttackPath.EndCondition.Time, GlobalConfig.FloatList(time));
            stepData.checker = DamageChecker.Obtain(hero.isLeft ? DamageChecker.TargetType.Ally : DamageChecker.TargetType.Enemy, null, attackEntity.damage, false, DamageChecker.Type.OriginCircle, GlobalConfig.FloatList(0, skillInfo.area / time, hero._x, hero._y));
            stepData.checker.InitialTime(true, 0.0f, false);
            stepData.handler = HeroActiveSkillHelper.SlowdownMoveSpeed;
            stepData.handlerParam = time;
            stepData.onStartStep = (atkEntity) =>
            {
                // The slow fraction, 0.5 by default, is written to HeroActiveSkillHelper's static
                // _slowPct when the step starts, not at setup.
                HeroActiveSkillHelper._slowPct = skillInfo.paramDic.GetValue<float>("slow", 0.5f);
                for (int i = 0; i < 2; i++)
                {
                    tornados.Add(GameObjectPool.Instantiate<TornadoObj>("Particles/tornado", DFE.instance.transform, hero.transform.position));
                }
            };
            stepData.onFinishStep = (atkEntity) => HeroActiveSkillHelper.SkillTornadoHide(atkEntity, tornados);
            attackEntity.attackStep.Add(stepData);
        }
    }
}
