using System;
using System.Collections.Generic;

/// <summary>
/// A troop's current state; a finished state goes back to its pool.
/// </summary>
public abstract class StateBase
{
    private static Dictionary<Type, Stack<StateBase>> pool = new Dictionary<Type, Stack<StateBase>>();

    protected float elapsed;

    public static StateBase Obtain(Type type)
    {
        Stack<StateBase> stack;
        if (pool.TryGetValue(type, out stack) && stack.Count > 0)
        {
            return stack.Pop();
        }
        return null;
    }

    public void Release()
    {
        if (!pool.ContainsKey(GetType()))
        {
            pool[GetType()] = new Stack<StateBase>();
        }
        pool[GetType()].Push(this);
    }

    protected void Init(Troop troop)
    {
        elapsed = 0;
    }

    /// <summary>
    /// Advances the state by dt seconds; true when it has finished.
    /// </summary>
    public virtual bool Tick(float dt)
    {
        elapsed += dt;
        return elapsed >= Duration();
    }

    protected abstract float Duration();
}
