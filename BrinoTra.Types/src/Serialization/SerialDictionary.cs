using System;
using System.Collections;
using System.Collections.Generic;

namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// A custom dictionary class that is serializable to XML. This class stores its data in a
    /// dictionary, but then converts that data to a serializable list when serializing only.
    /// </summary>
    /// <typeparam name="TKey">Dictionary Key Type</typeparam>
    /// <typeparam name="TValue">Dictionary Value Type</typeparam>
    [Serializable]
    public class SerialDictionary<TKey, TValue> : ICloneable
    {
        /// <summary>
        /// The _is deserialized
        /// </summary>
        private bool _isDeserialized;

        /// <summary>
        /// The _data
        /// </summary>
        private readonly Dictionary<TKey, TValue> _data = new Dictionary<TKey, TValue>();

        /// <summary>
        /// The _serializable data
        /// </summary>
        private List<object> _serializeableData = new List<object>();

        /// <summary>
        /// Serializable dictionary data. This property converts the dictionary to a serializable list of alternating keys and values. Setting this property
        /// replaces the list that the dictionary is rebuilt from on its next use.
        /// </summary>
        /// <value>The serializable dictionary data.</value>
        public List<object> SerializeableDictionaryData
        {
            // Each read refills the one shared list from _data, with keys at even indexes and
            // values at odd ones, unless a rebuild is still pending, in which case the pending
            // list is returned as it is. For example {a:1, b:2} gives [a, 1, b, 2]. The same list
            // instance is returned every time, so a reference kept by a caller is refilled by the
            // next read.
            get
            {
                if (!_isDeserialized)
                {
                    return _serializeableData;
                }

                _serializeableData.Clear();
                foreach (var kvp in _data)
                {
                    _serializeableData.Add(kvp.Key);
                    _serializeableData.Add(kvp.Value);
                }

                return _serializeableData;
            }

            set
            {
                _serializeableData.Clear();
                // A null value keeps the existing list, now empty, so the next rebuild yields an
                // empty dictionary.
                if (value != null)
                {
                    _serializeableData = value;
                }
                // Clearing the flag defers the rebuild to the next dictionary operation. Until
                // then _data still holds the previous entries.
                _isDeserialized = false;
            }
        }

        /// <summary>
        /// Deserializes the data if necessary.
        /// </summary>
        private void DeserializeIfNecessary()
        {
            if (!_isDeserialized)
            {
                // Clearing first means a rebuild replaces the entries rather than merging into
                // them.
                _data.Clear();

                // The list is read in pairs, so it must have an even count: a trailing key with no
                // value throws ArgumentOutOfRangeException at i + 1. Items that do not cast to
                // TKey or TValue throw InvalidCastException, and a repeated key throws
                // ArgumentException from Add.
                for (var i = 0; i < _serializeableData.Count; i = i + 2)
                {
                    var key = (TKey) _serializeableData[i];
                    var value = (TValue) _serializeableData[i + 1];

                    _data.Add(key, value);
                }

                // The list is emptied and the flag set only after every pair was added. If a cast
                // or Add throws, the next call clears _data and retries from the same list.
                _serializeableData.Clear();
                _isDeserialized = true;
            }
        }

        /// <summary>
        /// Determines whether the specified key contains key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns><b>true</b> if the specified key contains key; otherwise, <b>false</b>.</returns>
        public bool ContainsKey(TKey key)
        {
            DeserializeIfNecessary();
            return _data.ContainsKey(key);
        }

        /// <summary>
        /// Adds the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void Add(TKey key, TValue value)
        {
            DeserializeIfNecessary();
            _data.Add(key, value);
        }

        /// <summary>
        /// Removes the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns><b>true</b> if the specified key was removed; otherwise, <b>false</b>.</returns>
        public bool Remove(TKey key)
        {
            DeserializeIfNecessary();
            return _data.Remove(key);
        }

        /// <summary>
        /// Tries the get value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns><b>true</b> if successful; otherwise, <b>false</b>.</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            DeserializeIfNecessary();
            return _data.TryGetValue(key, out value);
        }

        /// <summary>
        /// Gets or sets the value with the specified key.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public TValue this[TKey key]
        {
            get
            {
                DeserializeIfNecessary();
                return _data[key];
            }

            set
            {
                DeserializeIfNecessary();
                _data[key] = value;
            }
        }

        /// <summary>
        /// Gets the keys.
        /// </summary>
        /// <value>The keys.</value>
        public ICollection<TKey> Keys
        {
            get
            {
                DeserializeIfNecessary();
                // Keys and Values return the live collections of _data, so they change as the
                // dictionary changes.
                return _data.Keys;
            }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>The values.</value>
        public ICollection<TValue> Values
        {
            get
            {
                DeserializeIfNecessary();
                return _data.Values;
            }
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>IEnumerator.</returns>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            DeserializeIfNecessary();
            return _data.GetEnumerator();
        }

        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            DeserializeIfNecessary();
            _data.Add(item.Key, item.Value);
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            DeserializeIfNecessary();
            _data.Clear();
        }

        /// <summary>
        /// Determines whether this instance contains the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns><b>true</b> if this instance contains the specified item; otherwise, <b>false</b>.</returns>
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            DeserializeIfNecessary();
            // Matches only when both key and value agree; a key present with a different value
            // counts as not contained.
            if (_data.ContainsKey(item.Key))
            {
                if (_data[item.Key].Equals(item.Value))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            DeserializeIfNecessary();
            var i = 0;
            foreach (var item in _data)
            {
                // No bounds check is made here. The array must have room for Count items from
                // arrayIndex, or the write throws IndexOutOfRangeException.
                array[i + arrayIndex] = item;
                i++;
            }
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns><b>true</b> if the specified item was removed; otherwise, <b>false</b>.</returns>
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            DeserializeIfNecessary();
            if (_data.ContainsKey(item.Key))
            {
                // Removes only when the stored value Equals item.Value; otherwise the entry stays
                // and false is returned.
                if (_data[item.Key].Equals(item.Value))
                {
                    _data.Remove(item.Key);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                DeserializeIfNecessary();
                return _data.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value><b>true</b> if this instance is read only; otherwise, <b>false</b>.</value>
        public bool IsReadOnly => false;

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            DeserializeIfNecessary();

            var newClone = new SerialDictionary<TKey, TValue>();
            // Checked once against the declared TValue, not against each value's runtime type.
            // With TValue = object no value is cloned and all are shared. Keys are always shared.
            var valueIsCloneable = typeof(ICloneable).IsAssignableFrom(typeof(TValue));

            foreach (var kvp in _data)
            {
                TValue value;
                // Null values are copied as null rather than cloned.
                if (valueIsCloneable && kvp.Value != null)
                {
                    value = (TValue) ((ICloneable) kvp.Value).Clone();
                }
                else
                {
                    value = kvp.Value;
                }

                newClone.Add(kvp.Key, value);
            }

            return newClone;
        }
    }
}
