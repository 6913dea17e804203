/// <summary>
/// Creates capacity instances of T up front and hands them out in order through GetNext. Clear
/// rewinds so the instances are reused, and once capacity is reached GetNext keeps returning the
/// last instance.
/// </summary>
public class MergeDataPool<T>
{
    T[] _pool;
    int _curIndex;

    public MergeDataPool(int capacity)
    {
        _pool = new T[capacity];

        for (int i = 0; i < capacity; i++)
            _pool[i] = System.Activator.CreateInstance<T>();
    }

    public T[] Pool => _pool;
    public int Length => _curIndex + 1;

    public void Clear()
    {
        _curIndex = -1;
    }

    public T GetNext()
    {
        _curIndex++;

        if (_curIndex >= _pool.Length)
            _curIndex = _pool.Length - 1;

        return _pool[_curIndex];
    }
}
