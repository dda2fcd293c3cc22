/*
 * The query operators of the game's scripts. The standard ones hand on to System.Linq; the own
 * ones pick at random (evenly or by weight, from a given System.Random or else Unity's), pick the
 * best element under a comparison, find the first match into an out value, fall back to a given
 * value, sort into a new sequence, add an element at either end, list a GameObject's descendants
 * and test a layer against a LayerMask.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SLinq
{
    /// <summary>
    /// The wrappers hand their arguments straight to System.Linq, so laziness and the exceptions on
    /// empty or null input are those of Enumerable. Random, WeightedRandom and Sort first copy the
    /// source into a list. The out form of First and FirstOrThis stop reading at their first hit.
    /// GetChildren is a lazy recursive iterator. The random pickers draw from a passed
    /// System.Random, which makes results repeatable from a seed, or else from Unity's shared
    /// generator.
    /// </summary>
    public static class SLinqExtensions
    {
        public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return Enumerable.Where(source, predicate);
        }

        public static IEnumerable<TResult> Select<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
        {
            return Enumerable.Select(source, selector);
        }

        public static IEnumerable<T> Cast<T>(this IEnumerable source)
        {
            return Enumerable.Cast<T>(source);
        }

        /// <summary>
        /// Lets the generic operators run on a non-generic sequence.
        /// </summary>
        public static IEnumerable<object> Generic(this IEnumerable source)
        {
            return Enumerable.Cast<object>(source);
        }

        public static T[] ToArray<T>(this IEnumerable<T> source)
        {
            return Enumerable.ToArray(source);
        }

        public static List<T> ToList<T>(this IEnumerable<T> source)
        {
            return Enumerable.ToList(source);
        }

        public static bool Contains<T>(this IEnumerable<T> source, T value)
        {
            return Enumerable.Contains(source, value);
        }

        public static bool Any<T>(this IEnumerable<T> source)
        {
            return Enumerable.Any(source);
        }

        public static bool Any<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return Enumerable.Any(source, predicate);
        }

        public static int Count<T>(this IEnumerable<T> source)
        {
            return Enumerable.Count(source);
        }

        public static T First<T>(this IEnumerable<T> source)
        {
            return Enumerable.First(source);
        }

        public static T FirstOrDefault<T>(this IEnumerable<T> source)
        {
            return Enumerable.FirstOrDefault(source);
        }

        public static T Last<T>(this IEnumerable<T> source)
        {
            return Enumerable.Last(source);
        }

        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> source)
        {
            return Enumerable.Distinct(source);
        }

        public static IEnumerable<T> Concat<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            return Enumerable.Concat(first, second);
        }

        public static IEnumerable<T> OrderByDescending<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            return Enumerable.OrderByDescending(source, keySelector);
        }

        /// <summary>
        /// Stops at the first match. With none, found is default(T) and the result is false, so
        /// callers should test the return value, not found.
        /// </summary>
        public static bool First<T>(this IEnumerable<T> source, Func<T, bool> predicate, out T found)
        {
            foreach (T item in source)
            {
                if (predicate(item))
                {
                    found = item;
                    return true;
                }
            }
            found = default(T);
            return false;
        }

        /// <summary>
        /// The fallback is used only for an empty source; a first element that is null or default
        /// is still returned.
        /// </summary>
        public static T FirstOrThis<T>(this IEnumerable<T> source, T fallback)
        {
            foreach (T item in source)
            {
                return item;
            }
            return fallback;
        }

        /// <summary>
        /// Keeps an item only if it compares below the current best. With (a, b) =&gt;
        /// a.CompareTo(b), {3, 1, 2} gives 1; the reversed comparison gives 3. On a tie the earlier
        /// item stays, and an empty source gives default(T).
        /// </summary>
        public static T Best<T>(this IEnumerable<T> source, Comparison<T> comparison)
        {
            T best = default(T);
            bool any = false;
            foreach (T item in source)
            {
                if (!any || comparison(item, best) < 0)
                {
                    best = item;
                    any = true;
                }
            }
            return best;
        }

        public static T Random<T>(this IEnumerable<T> source, System.Random random = null)
        {
            List<T> items = Enumerable.ToList(source);
            if (items.Count == 0)
            {
                return default(T);
            }
            // Both generators give an index from 0 to Count - 1, because Range excludes its
            // integer maximum.
            return items[random != null ? random.Next(items.Count) : UnityEngine.Random.Range(0, items.Count)];
        }

        public static T WeightedRandom<T>(this IEnumerable<T> source, Func<T, float> weight, System.Random random = null)
        {
            List<T> items = Enumerable.ToList(source);
            List<float> weights = Enumerable.ToList(Enumerable.Select(items, weight));
            // pick falls between 0 and the sum of the weights, and each item owns a slice as wide
            // as its weight. With weights {1, 0, 3} and pick 2.5: 2.5 > 1, so pick drops to 1.5;
            // the zero weight is skipped; then 1.5 <= 3 returns the third item. An empty source or
            // all-zero weights give default(T).
            float pick = (random != null ? (float)random.NextDouble() : UnityEngine.Random.value) * Enumerable.Sum(weights);
            for (int i = 0; i < items.Count; i++)
            {
                if (weights[i] > 0f && pick <= weights[i])
                {
                    return items[i];
                }
                pick -= weights[i];
            }
            return default(T);
        }

        /// <summary>
        /// Returns a sorted copy and leaves the source as it was. List.Sort is not stable, so items
        /// that compare equal may swap places.
        /// </summary>
        public static IEnumerable<T> Sort<T>(this IEnumerable<T> source, Comparison<T> comparison)
        {
            List<T> sorted = Enumerable.ToList(source);
            sorted.Sort(comparison);
            return sorted;
        }

        /// <summary>
        /// Prepend and Append are lazy, so the source is read only when the result is enumerated.
        /// </summary>
        public static IEnumerable<T> AddToBeginning<T>(this IEnumerable<T> source, T item)
        {
            return Enumerable.Prepend(source, item);
        }

        public static IEnumerable<T> AddToEnd<T>(this IEnumerable<T> source, T item)
        {
            return Enumerable.Append(source, item);
        }

        /// <summary>
        /// Goes depth first: each child comes before its own descendants, and those come before the
        /// next sibling. For A with children B (holding C) and D, it yields B, C, D and never A
        /// itself.
        /// </summary>
        public static IEnumerable<GameObject> GetChildren(this GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform)
            {
                yield return child.gameObject;
                foreach (GameObject descendant in child.gameObject.GetChildren())
                {
                    yield return descendant;
                }
            }
        }

        public static bool Contains(this LayerMask mask, int layer)
        {
            // Tests the layer's bit. Layer 8 is 1 << 8 = 256, so a mask of value 257 contains
            // layers 0 and 8.
            return (mask.value & (1 << layer)) != 0;
        }
    }
}
