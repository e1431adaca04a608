/*
 * Keeps a one-to-one mapping in two dictionaries, one keyed by left values and one by right
 * values, so either side can be looked up directly. Every add and remove updates both, which keeps
 * them exact mirrors of each other, and enumeration walks the left-to-right side.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRAVEL.IHearYou.Backup
{
    internal class TwoWayDictionary<TLeft, TRight> : IEnumerable<KeyValuePair<TLeft, TRight>>
    {
        private IDictionary<TLeft, TRight> forwardDictionary;

        private IDictionary<TRight, TLeft> reverseDictionary;

        public TwoWayDictionary() : this(new Dictionary<TLeft, TRight>())
        {
        }

        /// <summary>
        /// Building the reverse map with ToDictionary throws on repeated right values, but the only
        /// caller passes an empty dictionary, so both maps start empty.
        /// </summary>
        private TwoWayDictionary(IDictionary<TLeft, TRight> source)
        {
            this.forwardDictionary = new Dictionary<TLeft, TRight>(source);
            this.reverseDictionary = forwardDictionary.ToDictionary(kv => kv.Value, kv => kv.Key);
        }

        public void Add(
            KeyValuePair<TLeft, TRight> item)
        {
            this.Add(item.Key, item.Value);
        }

        public void Add(
            TLeft left,
            TRight right)
        {
            // Both sides are checked before either is written, so a pair whose left is new but
            // whose right is taken is refused instead of leaving the maps out of step.
            if (forwardDictionary.ContainsKey(left) ||
                reverseDictionary.ContainsKey(right))
            {
                throw new ArgumentException("Item is already present in the dictionary");
            }

            forwardDictionary[left] = right;
            reverseDictionary[right] = left;
        }

        public TRight GetRightValue(TLeft leftKey)
        {
            // A missing key throws KeyNotFoundException, while TryGetRightValue and
            // TryGetLeftValue return false instead.
            return this.forwardDictionary[leftKey];
        }

        public TLeft GetLeftValue(TRight rightKey)
        {
            return this.reverseDictionary[rightKey];
        }

        public bool ContainsLeftKey(TLeft leftKey) => this.forwardDictionary.ContainsKey(leftKey);

        public bool ContainsRightKey(TRight rightKey) => this.reverseDictionary.ContainsKey(rightKey);

        /// <summary>
        /// Serves both directions by taking the two maps in swapped order: for RemoveRightKey, the
        /// right key is removed from the reverse map and the left value it pointed to is removed
        /// from the forward map.
        /// </summary>
        private bool RemoveImplementation<U, V>(U key, IDictionary<U, V> forward, IDictionary<V, U> reverse)
        {
            if (forward.TryGetValue(key, out var tVal))
            {
                forward.Remove(key);
                reverse.Remove(tVal);
                return true;
            }

            return false;
        }

        public bool RemoveLeftKey(TLeft key) => this.RemoveImplementation(key, this.forwardDictionary, this.reverseDictionary);

        public bool RemoveRightKey(TRight key) => this.RemoveImplementation(key, this.reverseDictionary, this.forwardDictionary);

        #region IEnumerable Support

        public IEnumerator<KeyValuePair<TLeft, TRight>> GetEnumerator() => forwardDictionary.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();

        #endregion IEnumerable Support

        /// <summary>
        /// Order may not be the same as forward enumeration
        /// </summary>
        public ICollection<TLeft> LeftValues => this.forwardDictionary.Keys;

        /// <summary>
        /// Order may not be the same as backward enumeration
        /// </summary>
        public ICollection<TRight> RightValues => this.reverseDictionary.Keys;

        public bool TryGetLeftValue(TRight rightKey, out TLeft leftValue) => this.reverseDictionary.TryGetValue(rightKey, out leftValue);

        public bool TryGetRightValue(TLeft leftKey, out TRight rightValue) => this.forwardDictionary.TryGetValue(leftKey, out rightValue);
    }
}
