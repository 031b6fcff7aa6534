/*
 * Starts the time-slow skill: the hero is switched to an idle, skill_ready and skill animation
 * sequence, and only if that switch succeeds a zero-damage attack is built. Its single step runs a
 * line path with a circle checker and applies HeroActiveSkillHelper.SkillSlowdown with the hero's
 * skill level. Step start zooms the camera and plays one aura plus one more per evolve level above
 * the first; step finish unlocks the camera.
 */
using UnityEngine;
using System;

public class Skill1001
{
    public static void InitAttack(Troop hero)
    {
        AnimState state = StateBase.Obtain(typeof(AnimState)) as AnimState;
        if (state == null)
        {
            state = new AnimState();
        }
        state.Init(hero, new string[] { "idle", "skill_ready", "skill" });
        state.SetTime(new float[] { 0.6f, -1, -1 });
        if (hero.SwitchState(state))
        {
            float time = 1.4f;


            ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(hero.troopId);
            Attack attackEntity = Attack._initAttack("", hero, null, 0.0f, time, Troop.DamageType.Normal, null, true);
            attackEntity.needHurtEffect = true;
            attackEntity.SetCameraFocus(true, 0.5f, 0.06f);
            attackEntity.damage = 0;
            attackEntity.z = hero.z;


            // Skill level divided by SKILL_EVOLVE_LEVEL_NEED, rounded up; e.g. with a requirement
            // of 5, level 7 gives 2 and so one extra aura.
            int evolveLv = Mathf.CeilToInt((float)hero.skillLv / GlobalConfig.SKILL_EVOLVE_LEVEL_NEED);
            // Left-side heroes use the Ally target type and right-side heroes the Enemy type.
            DamageChecker.TargetType targetType = (hero.isLeft ? DamageChecker.TargetType.Ally : DamageChecker.TargetType.Enemy);
            Vector2 direction = hero.isLeft ? Vector2.right : Vector2.left;
            float distance = 3.0f;

            AttackStep stepData = AttackStep.Obtain("", "VFX");
            // The same area / distance ratio goes to the path and to the checker circle, which is
            // centred on the hero's position at cast time; e.g. area 6 gives 2.
            stepData.path = AttackPath.Obtain(AttackPath.Type.Line, null, direction, skillInfo.area / distance, AttackPath.EndCondition.Time, GlobalConfig.FloatList(distance));
            stepData.checker = DamageChecker.Obtain(targetType, null, attackEntity.damage, false, DamageChecker.Type.OriginCircle, GlobalConfig.FloatList(0, skillInfo.area / distance, hero._x, hero._y));
            stepData.checker.InitialTime(true, 0.0f, false);
            stepData.handler = HeroActiveSkillHelper.SkillSlowdown;
            // Boxed as an int, which SkillSlowdown unboxes as the level that indexes its tables.
            stepData.handlerParam = hero.skillLv;
            stepData.onStartStep = (atkEntity) =>
            {
                GameCamera.instance.SkillSetPPM(hero.playerID, 200);
                //播放技能表现
                SlowdownAura aura = GameObjectPool.Instantiate<SlowdownAura>("Particles/manaExplodeBase", DFE.instance.transform, hero.transform.position);
                aura.SetScale(skillInfo.area);
                aura.Play();

                // Extra auras pass 0.8 × lv to Play, e.g. evolveLv 3 adds two auras with 0.8 and
                // 1.6.
                for (int lv = 1; lv < evolveLv; lv++)
                {
                    aura = GameObjectPool.Instantiate<SlowdownAura>("Particles/manaExplodeBase", DFE.instance.transform, hero.transform.position);
                    aura.SetScale(skillInfo.area);
                    aura.Play(0.8f * lv);
                }
            };
            stepData.onFinishStep = (atkEntity) =>
            {
                GameCamera.instance.SkillUnlockCamera(hero.playerID);
            };
            GameObjectPool.Instantiate("Particles/manaRitual", DFE.instance.transform, hero.transform.position);
            attackEntity.attackStep.Add(stepData);
        }
    }
}
