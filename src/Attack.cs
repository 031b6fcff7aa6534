using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An attack in play: once its time has passed, its steps run in order, one at a time.
/// </summary>
public class Attack
{
    public Troop owner;
    public float delay;
    public float time;
    public bool needHurtEffect;
    public float z;
    public int damage;
    public List<AttackStep> attackStep = new List<AttackStep>();
    private float elapsed;
    private int stepIndex;
    private bool cameraFocus;

    public static Attack _initAttack(string name, Troop owner, Troop target, float delay, float time, Troop.DamageType damageType, object hurtEffect, bool isSkill)
    {
        Attack attack = new Attack();
        attack.owner = owner;
        attack.delay = delay;
        attack.time = time;
        DFE.instance.attacks.Add(attack);
        return attack;
    }

    public void SetCameraFocus(bool focus, float zoomTime, float smooth)
    {
        cameraFocus = focus;
    }

    /// <summary>
    /// Advances the attack by dt seconds; true when its last step has finished.
    /// </summary>
    public bool Tick(float dt)
    {
        elapsed += dt;
        if (elapsed >= delay + time && stepIndex < attackStep.Count)
        {
            AttackStep step = attackStep[stepIndex];
            if (step.Tick(this, dt))
            {
                stepIndex++;
            }
            if (cameraFocus && step.path != null)
            {
                GameCamera.instance.lookAt = new Vector3(step.path.x, step.path.y, z);
            }
        }
        return stepIndex >= attackStep.Count;
    }

    public static void InitAttackLightning(Troop attacker, Troop target, int damage, float time, float area)
    {
        InitAttackLightning(attacker, target._x, target._y, damage, time, area);
    }

    /// <summary>
    /// A strike at a point: damage to the enemies within area, each stunned for time seconds.
    /// </summary>
    public static void InitAttackLightning(Troop attacker, float x, float y, int damage, float time, float area)
    {
        AttackStep step = Strike(attacker, x, y, damage, area, 0.2f);
        step.handler = HeroActiveSkillHelper.SkillStun;
        step.handlerParam = time;
    }

    public static void InitAttackMeteor(Troop attacker, Troop target, int damage)
    {
        InitAttackMeteor(attacker, target._x, target._y, damage);
    }

    /// <summary>
    /// A stone falls on the point and damages the enemies within the falling stone skill's area.
    /// </summary>
    public static void InitAttackMeteor(Troop attacker, float x, float y, int damage)
    {
        ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(ActiveSkillInfo.ACT_SKI_FALLING_STONE);
        Strike(attacker, x, y, damage, skillInfo.area, 0.5f);
    }

    static AttackStep Strike(Troop attacker, float x, float y, int damage, float area, float time)
    {
        Attack attack = _initAttack("", attacker, null, 0, time, Troop.DamageType.Normal, null, true);
        attack.damage = damage;
        DamageChecker.TargetType targetType = attacker.isLeft ? DamageChecker.TargetType.Ally : DamageChecker.TargetType.Enemy;
        AttackStep step = AttackStep.Obtain("", "VFX");
        step.checker = DamageChecker.Obtain(targetType, null, damage, false, DamageChecker.Type.OriginCircle, GlobalConfig.FloatList(area, 0, x, y));
        step.checker.InitialTime(true, 0, false);
        attack.attackStep.Add(step);
        return step;
    }
}
