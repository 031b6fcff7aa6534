// Stand-in for dfList<T> of the Daikon Forge UI library: a pooled list whose backing array is public here.
using System;

public class dfList<T>
{
    public T[] Items = new T[4];
    public int Count { get; private set; }

    public static dfList<T> Obtain() { return new dfList<T>(); }

    public void Clear() { Count = 0; }

    public void EnsureCapacity(int capacity)
    {
        if (Items.Length < capacity) { Array.Resize(ref Items, capacity); }
    }

    public void Add(T item)
    {
        if (Count == Items.Length) { EnsureCapacity(Items.Length * 2); }
        Items[Count++] = item;
    }

    public dfList<T> Clone()
    {
        dfList<T> copy = Obtain();
        copy.Items = (T[])Items.Clone();
        copy.Count = Count;
        return copy;
    }
}
