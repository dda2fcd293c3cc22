/*
 * A dictionary that Unity can serialise, backed by two parallel lists in which the key at index i
 * pairs with the value at index i. Every lookup is a linear IndexOf using the key's equality, so
 * each operation costs time proportional to Count. Entries keep insertion order. Every mutating
 * member adds to or removes from both lists together, which keeps them the same length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Core.Collections
{
    [System.Serializable]
    public class SerializableDictionary<K,V> : IDictionary<K,V>
    {
        [SerializeField]
        public List<K> m_keys = new List<K>( );
        [SerializeField]
        public List<V> m_values = new List<V>( );
 
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator( )
        {
            return this.GetEnumerator();
        }
 
        /// <summary>
        /// The index must be in 0..Count-1; list indexing throws otherwise.
        /// </summary>
        public KeyValuePair<K,V> At( int index )
        {
            return new KeyValuePair<K, V>( m_keys[index], m_values[index] );
        }
 
        #region implemented abstract members of Dictionary
        /// <summary>
        /// Reading a missing key throws KeyNotFoundException, while setting one appends a new pair.
        /// </summary>
        public V this[K key] {
            get {
                int index = m_keys.IndexOf( key );
                if ( index != -1 )
                    return m_values[index];
                throw new KeyNotFoundException();
            }
            set {
                int index = m_keys.IndexOf( key );
                if ( index != -1 )
                    m_values[index] = value;
                else
                {
                    m_keys.Add( key );
                    m_values.Add( value );
                }
            }
        }
        /// <summary>
        /// Unlike Dictionary, a duplicate key does not throw; its value is replaced in place.
        /// </summary>
        public void Add (K key, V value)
        {
            int index = m_keys.IndexOf( key ); 
            if ( index == -1 )
            {
                this.m_keys.Add( key );
                this.m_values.Add( value );
            }
            else
                this.m_values[index] = value;
        }
        /// <summary>
        /// Removing an entry shifts every later pair down one index in both lists, so the results
        /// of At(i) change.
        /// </summary>
        public bool Remove (K key)
        {
            int index = m_keys.IndexOf( key );
            if ( index != -1 )
            {
                m_keys.RemoveAt( index );
                m_values.RemoveAt( index );
                return true;
            }
            return false;
        }
        public bool ContainsKey (K key)
        {
            return ( m_keys.IndexOf( key ) != -1 );
        }
        public bool TryGetValue(K key, out V value)
        {
            int index = m_keys.IndexOf( key );
            if ( index != -1 )
            {
                value = m_values[index];
                return true;
            }
            value = default(V);
            return false;
        }
        /// <summary>
        /// Keys and Values return the backing lists themselves. Changes made through them alter the
        /// dictionary and can break the pairing.
        /// </summary>
        public ICollection<K> Keys {
            get {
                return this.m_keys;
            }
        }
        public ICollection<V> Values {
            get {
                return this.m_values;
            }
        }
        public void Add (KeyValuePair<K,V> item)
        {
            this.Add( item.Key, item.Value );
        }
        public void Clear ()
        {
            this.m_keys.Clear( );
            this.m_values.Clear( );
        }
        /// <summary>
        /// Matches only when the key exists and the stored value equals item.Value.
        /// </summary>
        public bool Contains (KeyValuePair<K,V> item)
        {
            int index = m_keys.IndexOf( item.Key );
            if ( index != -1 )
                return EqualityComparer<V>.Default.Equals( item.Value, m_values[index] );
            return false;
        }
        public void CopyTo (KeyValuePair<K,V>[] array, int arrayIndex)
        {
            for ( int index = 0; index < this.Count; index++ )
                array[arrayIndex + index] = this.At( index );
        }
        public bool Remove (KeyValuePair<K,V> item)
        {
            if ( this.Contains( item ) )
                return this.Remove( item.Key );
            return false;
        }
        public int Count {
            get { return this.m_keys.Count; }
        }
        public bool IsReadOnly {
            get { return false; }
        }

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            return new Enumerator(this);
        }
        #endregion

        /// <summary>
        /// Walks the indices through At. Reading Current before the first MoveNext or after the
        /// last one is out of range and throws.
        /// </summary>
        private class Enumerator : IEnumerator, IDisposable, IEnumerator<KeyValuePair<K, V>>
        {
            private SerializableDictionary<K, V> m_dictionary;
            int m_index = -1;

            public Enumerator(SerializableDictionary<K, V> dictionary)
            {
                m_dictionary = dictionary;
            }

            object IEnumerator.Current
            {
                get { return m_dictionary.At(m_index); }
            }

            public bool MoveNext()
            {
                m_index++;
                if (m_index < m_dictionary.Count)
                {
                    return true;
                }
                return false;
            }

            public void Reset()
            {
                m_index = -1;
            }

            public void Dispose() { }

            public KeyValuePair<K, V> Current
            {
                get { return m_dictionary.At(m_index); }
            }
        }
    }
}
