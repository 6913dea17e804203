using System.Collections.Generic;

/// <summary>
/// Reuses lists for short-lived work, so hot paths do not allocate a new list each call. A list
/// must not be used after it is released.
/// </summary>
public static class ListPool<T>
{
    private static readonly Stack<List<T>> _pool = new Stack<List<T>>();

    public static List<T> Get()
    {
        return _pool.Count > 0 ? _pool.Pop() : new List<T>();
    }

    /// <summary>
    /// Clears the list and keeps it for the next Get; releasing the same list twice is ignored.
    /// </summary>
    public static void Release(List<T> list)
    {
        if (list == null || _pool.Contains(list))
            return;

        list.Clear();
        _pool.Push(list);
    }

    public static T[] ToArrayAndRelease(List<T> list)
    {
        var result = list.ToArray();
        Release(list);
        return result;
    }
}
