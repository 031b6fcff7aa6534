/*
 * AttackStep calls Start once, placing the path at its owner troop, then calls Move on each tick
 * until Move returns true. Attack points a focused camera at x and y.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where a step goes: a line at a speed from the attack's owner, ending after endParams[0] seconds.
/// </summary>
public class AttackPath
{
    public enum Type
    {
        Line,
    }

    public enum EndCondition
    {
        Time,
    }

    public Vector2 direction;
    public float speed;
    public List<float> endParams;
    public float x;
    public float y;
    private float elapsed;

    public static AttackPath Obtain(Type type, Troop target, Vector2 direction, float speed, EndCondition endCondition, List<float> endParams)
    {
        AttackPath path = new AttackPath();
        path.direction = direction;
        path.speed = speed;
        path.endParams = endParams;
        return path;
    }

    public void Start(Troop owner)
    {
        x = owner._x;
        y = owner._y;
    }

    /// <summary>
    /// Direction is not normalized, so its length scales the speed: direction (1,0), speed 4 and dt
    /// 0.5 move x by 2. With endParams[0] = 1, the second such tick returns true.
    /// </summary>
    public bool Move(float dt)
    {
        elapsed += dt;
        x += direction.x * speed * dt;
        y += direction.y * speed * dt;
        return elapsed >= endParams[0];
    }
}
