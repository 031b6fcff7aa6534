/*
 * Battle unit that each frame ticks its components and its current state. Unless it is busy, it
 * then finds the closest living, targetable opponent and either walks toward it or hits it. States
 * are pooled StateBase objects swapped through SwitchState. A component is removed and released
 * once its Tick reports done. Hit records damage in DamageStatistics, and Die removes the troop
 * from its team list in DFE.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Troop : MonoBehaviour
{
    public enum DamageType
    {
        Normal,
    }

    public int playerID;
    public int troopId;
    public int skillLv;
    public int netId;
    public int antiType;
    public int faceDirection = 1;
    public bool isBoss;
    public bool isLeft;
    public bool isAlive = true;
    public bool untargetable;
    public bool invincible;
    public float _x;
    public float _y;
    public float z;

    public int hp = 100;
    public int damage = 10;
    public float range = 1.5f;
    public float weaponSpeed = 1;
    public float moveSpeed = 1;
    public float speedFactor = 1;
    public float moveFactor = 1;
    public Troop target;
    public StateBase state;
    private float attackTimer;
    private List<TroopComponent> components = new List<TroopComponent>();

    public float x
    {
        get { return _x; }
        set { _x = value; }
    }

    public float y
    {
        get { return _y; }
        set { _y = value; }
    }

    public bool silenced
    {
        // True while any component whose type is exactly Silencing is attached.
        get { return FindTroopComponent(typeof(Silencing)) != null; }
    }

    /// <summary>
    /// A dead or stunned troop keeps its state, and a silenced one plays no animation state.
    /// </summary>
    public bool SwitchState(StateBase newState)
    {
        if (!isAlive || state is StunState || (newState is AnimState && silenced)) { return false; }
        // The replaced state goes back to its pool, so callers must not keep using it afterwards.
        if (state != null) { state.Release(); }
        state = newState;
        return true;
    }

    public TroopComponent FindTroopComponent(Type type)
    {
        return components.Find(c => c.GetType() == type);
    }

    public void PushTroopComponent(TroopComponent component)
    {
        components.Add(component);
    }

    public void Hit(Troop attacker, int value)
    {
        if (!isAlive) { return; }
        hp -= value;
        Singleton<DamageStatistics>.Instance.Collect(attacker, this, value);
        if (hp <= 0)
        {
            Die();
        }
    }

    public void Die()
    {
        hp = 0;
        isAlive = false;
        (isLeft ? DFE.instance.teamA : DFE.instance.teamB).Remove(this);
    }

    void Update()
    {
        if (!isAlive) { return; }
        // State time is scaled by speedFactor, but components tick on raw frame time, so their
        // durations ignore speed changes.
        float dt = Time.deltaTime * speedFactor;
        // The loop runs over a copy so that finished components can be removed inside it; each one
        // is removed before Release, so it is not ticked again.
        foreach (TroopComponent c in components.ToArray())
        {
            if (c.Tick(Time.deltaTime))
            {
                components.Remove(c);
                c.Release();
            }
        }
        if (state != null && state.Tick(dt))
        {
            state.Release();
            state = null;
        }
        transform.localPosition = new Vector3(_x, _y, z);
        // Heroes act only through their skills; a stunned or hidden troop neither moves nor hits.
        if (isBoss || state != null || untargetable) { return; }
        if (target == null || !target.isAlive || target.untargetable)
        {
            target = FindClosest();
            if (target == null) { return; }
        }
        float dx = target._x - _x;
        float dy = target._y - _y;
        float dis = Mathf.Sqrt(dx * dx + dy * dy);
        if (dis <= range)
        {
            attackTimer += dt;
            if (attackTimer >= weaponSpeed)
            {
                // Subtracting keeps the overshoot. Example: weaponSpeed 1 and dt 0.4 per frame
                // give 0.4, 0.8, then 1.2, which lands a hit and carries 0.2 over.
                attackTimer -= weaponSpeed;
                target.Hit(this, damage);
            }
        }
        else
        {
            // Capping the step at dis - range stops the troop exactly at range. Example: dis 1.6
            // and range 1.5 allow a step of at most 0.1.
            float step = Math.Min(dis - range, moveSpeed * moveFactor * dt);
            _x += dx / dis * step;
            _y += dy / dis * step;
        }
    }

    private Troop FindClosest()
    {
        Troop closest = null;
        float min = float.MaxValue;
        // A left troop searches teamB and a right troop searches teamA.
        foreach (Troop t in isLeft ? DFE.instance.teamB : DFE.instance.teamA)
        {
            // Squared distance is enough for comparing, so no square root is needed.
            float dis = (t._x - _x) * (t._x - _x) + (t._y - _y) * (t._y - _y);
            if (t.isAlive && !t.untargetable && dis < min)
            {
                closest = t;
                min = dis;
            }
        }
        return closest;
    }
}
