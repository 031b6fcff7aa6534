/*
 * Pooled effect: Play waits delay seconds and logs its name and scale. After one more second it
 * returns its GameObject to GameObjectPool.
 */
using System.Collections;
using UnityEngine;

public class SlowdownAura : MonoBehaviour
{
    public float scale = 1;

    public void SetScale(float value)
    {
        scale = value;
    }

    public void Play(float delay = 0)
    {
        StartCoroutine(PlayAfter(delay));
    }

    IEnumerator PlayAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        Debug.Log(string.Format("{0} plays at scale {1}", name, scale));
        yield return new WaitForSeconds(1);
        GameObjectPool.Release(gameObject);
    }
}
