/*
 * Decides, on each check of a step, which troops of one side stand inside the circle, then applies
 * the damage and the step's handler to each of them.
 */
using System.Collections.Generic;

/// <summary>
/// Finds the troops a step hits: OriginCircle params are (radius, growth per second, originX, originY).
/// </summary>
public class DamageChecker
{
    // The side is read from the right side: Ally is teamB, Enemy is teamA.
    public enum TargetType
    {
        Ally,
        Enemy,
    }

    public enum Type
    {
        OriginCircle,
    }

    public TargetType targetType;
    public Troop target;
    public int damage;
    public List<float> checkParams;
    private bool onceEach;
    private float interval;
    /// <summary>
    /// -1 means the checker has never run, so the first call always goes ahead.
    /// </summary>
    private float lastCheck = -1;
    private List<Troop> hitTroops = new List<Troop>();

    public static DamageChecker Obtain(TargetType targetType, Troop target, int damage, bool isLine, Type type, List<float> checkParams)
    {
        DamageChecker checker = new DamageChecker();
        checker.targetType = targetType;
        checker.target = target;
        checker.damage = damage;
        checker.checkParams = checkParams;
        return checker;
    }

    public void InitialTime(bool onceEach, float interval, bool loop)
    {
        this.onceEach = onceEach;
        this.interval = interval;
    }

    public void Check(AttackStep step, Troop attacker, float time)
    {
        // With interval 0.2, a check at 0 runs, calls before 0.2 return early, and the next check
        // runs at 0.2 or later; an interval of 0 lets every call through.
        if (lastCheck >= 0 && time - lastCheck < interval) { return; }
        lastCheck = time;
        // The radius grows linearly: radius 2 with growth 1 is 2.5 at time 0.5.
        float radius = checkParams[0] + checkParams[1] * time;
        // An explicit target replaces the side list. The team list is copied, so changes to it
        // during the loop do not affect this pass.
        List<Troop> troops = target != null ? new List<Troop> { target }
            : new List<Troop>(targetType == TargetType.Ally ? DFE.instance.teamB : DFE.instance.teamA);
        foreach (Troop t in troops)
        {
            float dx = t._x - checkParams[2];
            float dy = t._y - checkParams[3];
            // Distances are compared squared, so no square root is needed. Dead and untargetable
            // troops are skipped.
            if (!t.isAlive || t.untargetable || dx * dx + dy * dy > radius * radius) { continue; }
            // With onceEach, a troop hit on an earlier check is not hit again by this checker.
            if (onceEach && hitTroops.Contains(t)) { continue; }
            hitTroops.Add(t);
            // With zero damage, only the handler runs.
            if (damage > 0)
            {
                t.Hit(attacker, damage);
            }
            if (step.handler != null)
            {
                step.handler(t, step.handlerParam);
            }
        }
    }
}
