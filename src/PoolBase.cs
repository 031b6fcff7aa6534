/*
 * Static stack pool per type: Obtain pops a released item or creates a new one.
 */
using System.Collections.Generic;

public class PoolBase<T> where T : new()
{
    private static Stack<T> pool = new Stack<T>();

    public static T Obtain()
    {
        return pool.Count > 0 ? pool.Pop() : new T();
    }

    public static void Release(T item)
    {
        pool.Push(item);
    }
}
