/*
 * Adds Java-style Get/Set and a hasNext/next iterator to the standard list; ObservableCollection
 * reuses the same ListIterator. The iterator fixes the element count when iterator() is called and
 * advances the enumerator once per next().
 */
using System.Collections.Generic;

namespace logic
{
    public class List<T> : System.Collections.Generic.List<T>
    {
        public List() : base() { }

        public List(IEnumerable<T> collection) : base(collection) { }

        public List(int capacity) : base(capacity) { }

        public ListIterator<T> iterator()
        {
            int count = this.Count;
            IEnumerator<T> enumerator = this.GetEnumerator();
            return new ListIterator<T>(enumerator, count);
        }

        public T Get(int index)
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException.
            return base[index];
        }

        public void Set(int index, T item)
        {
            base[index] = item;
        }
    }

    public class ListIterator<T>
    {
        private IEnumerator<T> _enumerator;
        private int _listLength;
        private int _currentItem;

        public ListIterator(IEnumerator<T> enumerator, int listLength)
        {
            _enumerator = enumerator;
            _listLength = listLength;
        }

        public bool hasNext()
        {
            // If the list changes after iterator() was called, the list enumerator throws
            // InvalidOperationException on the next MoveNext.
            return _currentItem < _listLength;
        }

        public T next()
        {
            _currentItem++;
            _enumerator.MoveNext();
            return _enumerator.Current;
        }
    }
}
