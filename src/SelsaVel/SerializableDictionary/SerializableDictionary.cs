/*
 * A dictionary that Unity can serialize: it keeps a live Dictionary alongside two serialized
 * parallel arrays and a count. Load rebuilds the live dictionary from the first _count key and
 * value slots, and Save copies it back when something changed. AsDictionary calls Load on first
 * use when the live dictionary is null, and the other members all go through AsDictionary. The
 * mutating members set a change flag for Save, and the arrays only reflect edits after Save has
 * run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace SelsaVel.SerializableDictionary
{
    [DebuggerDisplay("Count = {Count}")]
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Not serialized; whenever it is null, AsDictionary rebuilds it from the arrays.
        /// </summary>
        [NonSerialized]
        private Dictionary<TKey, TValue> _internalDictionary;
        [NonSerialized]
        private bool _haveChange;
        /// <summary>
        /// The number of valid slots in _keys and _values; the arrays can be longer, with stale
        /// entries past _count.
        /// </summary>
        [SerializeField, HideInInspector]
        private Int32 _count;
        [SerializeField, HideInInspector]
        private TKey[] _keys;
        [SerializeField, HideInInspector]
        private TValue[] _values;


        public SerializableDictionary() : this(4, null)
        {
        }

        public SerializableDictionary(Int32 capacity) : this(capacity, null)
        {
        }

        public SerializableDictionary(IEqualityComparer<TKey> comparer) : this(4, comparer)
        {
        }

        public SerializableDictionary(Int32 capacity, IEqualityComparer<TKey> comparer)
        {
            if (capacity < 0)
                throw new ArgumentOutOfRangeException("capacity");
            if (comparer == null)
                _internalDictionary = new Dictionary<TKey, TValue>(capacity);
            else
                _internalDictionary = new Dictionary<TKey, TValue>(capacity, comparer);
            // Marked as changed so the first Save writes the arrays even for an empty dictionary.
            _haveChange = true;
        }

        public SerializableDictionary(IDictionary<TKey, TValue> dictionary) : this(dictionary, null)
        {
        }

        /// <summary>
        /// The count is only used as the capacity; a null dictionary passes 0 here and then throws
        /// below.
        /// </summary>
        public SerializableDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer) : this((dictionary != null) ? dictionary.Count : 0, comparer)
        {

            if (dictionary == null)
                throw new ArgumentNullException("dictionary");

            foreach (var keyValuePair in dictionary)
            {
                // Uses indexer assignment, so keys that a custom comparer treats as equal keep the
                // last value instead of throwing.
                _internalDictionary[keyValuePair.Key] = keyValuePair.Value;
            }
            _haveChange = true;
        }

        public void Load()
        {
            // Clearing keeps the existing dictionary and its comparer; a dictionary created here
            // uses the default comparer.
            if (_internalDictionary == null)
                _internalDictionary = new Dictionary<TKey, TValue>();
            else
                _internalDictionary.Clear();
            for (Int32 i = 0; i < _count; i++)
            {
                // Indexer assignment lets a repeated key in the arrays overwrite the earlier one
                // instead of throwing.
                _internalDictionary[_keys[i]] = _values[i];
            }
            // Set so that the next Save rewrites the arrays.
            _haveChange = true;
        }
        public void Save()
        {

            // Besides the flag, a count mismatch catches adds or removes made directly on
            // AsDictionary.
            if (_internalDictionary != null && (_haveChange || _count != _internalDictionary.Count || _count > _keys.Length))
            {
                _count = _internalDictionary.Count;
                Int32 keyIndex = 0;
                if (_keys == null)
                    _keys = new TKey[_count];
                else
                {
                    // The arrays grow to the count plus 4 and never shrink. For example, 5 entries
                    // with 3-slot arrays resize them to 9, and when the count later drops, the
                    // slots past _count keep old entries.
                    if (_keys.Length < _count)
                        Array.Resize<TKey>(ref _keys, _count + 4);
                }
                if (_values == null)
                    _values = new TValue[_count];
                else
                {
                    if (_values.Length < _count)
                        Array.Resize<TValue>(ref _values, _count + 4);
                }

                // The slots are filled in the dictionary's enumeration order.
                foreach (var item in _internalDictionary)
                {
                    _keys[keyIndex] = item.Key;
                    _values[keyIndex] = item.Value;
                    keyIndex++;
                }
                _haveChange = false;
            }
        }
        public Dictionary<TKey, TValue> AsDictionary
        {
            get
            {
                if (_internalDictionary == null)
                    Load();
                return _internalDictionary; }
        }

        /// <summary>
        /// Builds a new copy on each call, so edits to the result don't reach this dictionary.
        /// </summary>
        public Dictionary<TKey, object> AsDictionaryObject
        {
            get {
                var result = new Dictionary<TKey, object>();
                foreach(var item in AsDictionary)
                    result[item.Key] = item.Value;
                return result; }
        }

        public Int32 Count
        {
            get { return AsDictionary.Count; }
        }

        /// <summary>
        /// This two-argument indexer returns defaultValue for a missing key instead of throwing.
        /// </summary>
        public TValue this[TKey key, TValue defaultValue]
        {
            get
            {
                if (AsDictionary.TryGetValue(key, out var value))
                    return value;
                return defaultValue;
            }
        }

        public TValue this[TKey key]
        {
            get
            {
                // A missing key throws KeyNotFoundException, as Dictionary does; setting goes
                // through Insert, which overwrites.
                return AsDictionary[key];
            }
            set
            {
                Insert(key, value);
            }
        }

        public Boolean ContainsValue(TValue value)
        {
            return AsDictionary.ContainsValue(value);
        }

        public Boolean ContainsKey(TKey key)
        {
            return AsDictionary.ContainsKey(key);
        }

        /// <summary>
        /// Both arguments are cast, so wrong types throw InvalidCastException before anything
        /// changes.
        /// </summary>
        public void Add(object key, object value)
        {
            Add((TKey)key, (TValue)value);
        }

        public void Clear()
        {
            AsDictionary.Clear();
            _haveChange = true;
        }

        public void Add(TKey key, TValue value)
        {
            // The flag is set even if Add then throws on a duplicate key; that only adds one extra
            // rewrite in Save.
            _haveChange = true;
            AsDictionary.Add(key, value);
        }

        public Boolean Remove(TKey key)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            // The flag is set even when the key isn't present.
            _haveChange = true;
            return AsDictionary.Remove(key);
        }

        void Insert(TKey key, TValue value)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            _haveChange = true;
            AsDictionary[key] = value;
        }
       
        public Boolean TryGetValue(TKey key, out TValue value)
        {
            return AsDictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Keys and Values return the live Dictionary collections, not snapshots.
        /// </summary>
        public ICollection<TKey> Keys
        {
            get
            {
                return AsDictionary.Keys;
            }
        }

        public ICollection<TValue> Values
        {
            get { return AsDictionary.Values; }
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            this.Add(item.Key, item.Value);
        }

        public Boolean Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)AsDictionary).Contains(item);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, Int32 index)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            // An index equal to array.Length passes this check, but the next check then requires
            // the dictionary to be empty.
            if (index < 0 || index > array.Length)
                throw new ArgumentOutOfRangeException(string.Format(("index = {0} array.Length = {1}"), index, array.Length));
            if (array.Length - index < this.Count)
                throw new ArgumentException(string.Format(("The number of elements in the dictionary ({0}) is greater than the available space from index to the end of the destination array {1}."), this.Count, array.Length));
            ((ICollection<KeyValuePair<TKey, TValue>>)AsDictionary).CopyTo(array, index);
        }

        public Boolean IsReadOnly
        {
            // A Dictionary always reports false here.
            get { return ((ICollection<KeyValuePair<TKey, TValue>>)AsDictionary).IsReadOnly; }
        }

        public Boolean Remove(KeyValuePair<TKey, TValue> item)
        {
            return Remove(item.Key);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return AsDictionary.GetEnumerator();
        }


        System.Collections.Generic.IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            return AsDictionary.GetEnumerator();
        }
    }
}
