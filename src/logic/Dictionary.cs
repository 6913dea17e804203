/*
 * Adds Get/Set accessors and a hasNext/next key iterator to the standard dictionary. Get on a
 * missing key throws KeyNotFoundException, like the indexer. The iterator takes the key count when
 * iterator() is called and reads one key per next().
 */
using System.Collections.Generic;

namespace logic
{
    public class Dictionary<TK, TV> : System.Collections.Generic.Dictionary<TK, TV>
    {
        public Dictionary() : base() { }
        public Dictionary(int capacity) : base(capacity) { }

        public DictionaryIterator<TK, TV> iterator()
        {
            return new DictionaryIterator<TK, TV>(this.GetEnumerator(), this.Count);
        }

        public TV Get(TK key)
        {
            return this[key];
        }

        public void Set(TK key,TV value)
        {
            this[key] = value;
        }
    }

    public class DictionaryIterator<TK, TV>
    {
        /// <summary>
        /// The enumerator is a struct kept in a writable field, so MoveNext advances this stored
        /// copy; a readonly field would keep resetting to a fresh copy.
        /// </summary>
        private Dictionary<TK,TV>.Enumerator _enumerator;
        private int _dictionaryLength;
        private int _currentItem;

        public DictionaryIterator(Dictionary<TK,TV>.Enumerator enumerator, int dictionaryLength)
        {
            _enumerator = enumerator;
            _dictionaryLength = dictionaryLength;
        }

        public bool hasNext()
        {
            return _currentItem < _dictionaryLength;
        }

        public TK next()
        {
            _currentItem++;
            _enumerator.MoveNext();
            return _enumerator.Current.Key;
        }
    }
}
