using System;
using System.Collections.Generic;
using System.Linq;

namespace ThePit.Logic.Client
{
    public class PitClientDictionary<T> where T : PitObject
    {
        private readonly Dictionary<int, T> _values = new Dictionary<int, T>();

        /// <summary>
        /// Snapshot of the values, built lazily on first read and dropped on every Add or Remove,
        /// so callers can enumerate it while the dictionary changes. Each enumeration of Values
        /// reads the snapshot of its own time, so a query kept for later sees the later values.
        /// </summary>
        private T[] _externalValues;
        public IEnumerable<T> Values
        {
            get
            {
                foreach (var value in _externalValues ?? (_externalValues = _values.Values.ToArray()))
                    yield return value;
            }
        }
        
        public bool Contains(int id)
        {
            return _values.ContainsKey(id);
        }
        public T Get(int id)
        {
            T value;
            _values.TryGetValue(id, out value);
            return value;
        }
        public bool TryGetValue(int id, out T value)
        {
            return _values.TryGetValue(id, out value);   
        }

        /// <summary>
        /// Adding an id that is already present replaces the old value without calling OnRemove for
        /// it.
        /// </summary>
        public void Add(T value)
        {
            if (value == null) throw new ArgumentNullException("value");

            _values[value.Id] = value;
            _externalValues = null;
            OnAdd(value);
        }
        /// <summary>
        /// Returns null when the id is absent, and OnRemove runs only when something was actually
        /// removed.
        /// </summary>
        public T Remove(int id)
        {
            T value;
            if (!_values.TryGetValue(id, out value)) return null;
            
            _values.Remove(id);
            _externalValues = null;
            OnRemove(value);
            return value;
        }

        protected virtual void OnAdd(T value)
        {
            
        }
        protected virtual void OnRemove(T value)
        {
            
        }
    }
}
