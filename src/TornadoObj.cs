/*
 * Tornado effect whose DestroyObject returns its GameObject to GameObjectPool.
 */
using UnityEngine;

public class TornadoObj : MonoBehaviour
{
    public void DestroyObject()
    {
        GameObjectPool.Release(gameObject);
    }
}
