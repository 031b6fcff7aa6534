/*
 * Takes an AnimObj from the pool, places it under the battle object and counts down a positive
 * time once per frame.
 */
using UnityEngine;

/// <summary>
/// A pooled animation in the battle; a time of -1 plays until destroyGameObject.
/// </summary>
public class AnimObj : MonoBehaviour
{
    public float time;
    public int faceDirection = 1;

    public static AnimObj Init(string layer, string anim, float x, float y, float z, float time)
    {
        AnimObj obj = GameObjectPool.Instantiate<AnimObj>("Prefabs/AnimObj", DFE.instance.transform, new Vector3(x, y, z));
        obj.time = time;
        return obj;
    }

    public void destroyGameObject(string path)
    {
        // Releases by the object's name, which the pool set to the prefab path when it first
        // created the object.
        GameObjectPool.Release(gameObject);
    }

    void Update()
    {
        // A time of zero or less is never counted down.
        if (time > 0)
        {
            time -= Time.deltaTime;
            if (time <= 0)
            {
                destroyGameObject("Prefabs/AnimObj");
            }
        }
    }
}
