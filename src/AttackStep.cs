using System;

/// <summary>
/// One step of an attack: it starts, moves its path, lets its checker hit, and finishes when the path ends.
/// </summary>
public class AttackStep
{
    public AttackPath path;
    public DamageChecker checker;
    public Action<Troop, object> handler;
    public object handlerParam;
    public Action<Attack> onStartStep;
    public Action<Attack> onFinishStep;
    private bool started;
    private float elapsed;

    public static AttackStep Obtain(string anim, string layer)
    {
        return new AttackStep();
    }

    public bool Tick(Attack attack, float dt)
    {
        if (!started)
        {
            started = true;
            if (path != null)
            {
                path.Start(attack.owner);
            }
            if (onStartStep != null) { onStartStep(attack); }
        }
        else
        {
            elapsed += dt;
        }
        bool ended = path == null || path.Move(dt);
        if (checker != null)
        {
            checker.Check(this, attack.owner, elapsed);
        }
        if (ended && onFinishStep != null)
        {
            onFinishStep(attack);
        }
        return ended;
    }
}
