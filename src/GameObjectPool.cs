/*
 * Reuses GameObjects by name. Instantiate pops an inactive object stored under the path, or makes
 * a new one named after it, then parents, positions and activates it. Release deactivates an
 * object and pushes it under its name. A renamed object is stored under its new name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooled prefab instances; with no art, a prefab is a blank GameObject named after its path.
/// </summary>
public class GameObjectPool
{
    private static Dictionary<string, Stack<GameObject>> pool = new Dictionary<string, Stack<GameObject>>();

    public static GameObject Instantiate(string path, Transform parent, Vector3 pos)
    {
        Stack<GameObject> stack;
        // New objects are named after the path, so Release later files them under that same key.
        GameObject go = pool.TryGetValue(path, out stack) && stack.Count > 0 ? stack.Pop() : new GameObject(path);
        go.transform.parent = parent;
        go.transform.position = pos;
        go.SetActive(true);
        return go;
    }

    public static T Instantiate<T>(string path, Transform parent, Vector3 pos) where T : Component
    {
        GameObject go = Instantiate(path, parent, pos);
        T script = go.GetComponent<T>();
        // A component is added only when it is missing, so a reused object keeps the one it
        // already has.
        if (script == null)
        {
            script = go.AddComponent<T>();
            // A newly added ShurikenTrail gets an empty particle array and a child trail object.
            ShurikenTrail trail = script as ShurikenTrail;
            if (trail != null)
            {
                trail.particles = new ParticleSystem[0];
                trail.trail = new GameObject("trail").AddComponent<SM_trailFadeCharp>();
                trail.trail.transform.parent = go.transform;
            }
        }
        return script;
    }

    public static void Release(GameObject go)
    {
        go.SetActive(false);
        if (!pool.ContainsKey(go.name))
        {
            pool[go.name] = new Stack<GameObject>();
        }
        pool[go.name].Push(go);
    }
}
