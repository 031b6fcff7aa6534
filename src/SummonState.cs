/*
 * Summoning helpers. SummonEntity creates the unit through DFE and copies its stats from the
 * EnetityInfo. AddSummonState gives it a pooled state with Duration 1. AddLifeTime kills it after
 * a given number of seconds.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The appearing state of a summoned unit, and the helpers that make the unit and end it.
/// </summary>
public class SummonState : StateBase
{
    public static Troop SummonEntity(int playerID, int netId, EnetityInfo info, Troop target)
    {
        Troop troop = DFE.instance.CreateUnit(DFE.instance.GetPlayerSyncData(playerID), info.id, netId);
        troop.hp = info.hp;
        troop.antiType = info.antiType;
        troop.moveSpeed = info.moveSpeed;
        troop.weaponSpeed = info.weaponSpeed;
        troop.damage = info.damage1;
        troop.range = info.range;
        troop.target = target;
        return troop;
    }

    public static void AddSummonState(Troop troop)
    {
        SummonState state = Obtain(typeof(SummonState)) as SummonState;
        if (state == null)
        {
            state = new SummonState();
        }
        state.Init(troop);
        // SwitchState returns false for a dead or stunned troop, which leaves the troop's current
        // state unchanged.
        troop.SwitchState(state);
    }

    public static void AddLifeTime(Troop troop, float seconds)
    {
        // The coroutine runs on the troop itself, so it stops if that troop's GameObject is
        // destroyed or deactivated before the time is up.
        troop.StartCoroutine(LifeTime(troop, seconds));
    }

    static IEnumerator LifeTime(Troop troop, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        troop.Die();
    }

    protected override float Duration()
    {
        return 1;
    }
}
