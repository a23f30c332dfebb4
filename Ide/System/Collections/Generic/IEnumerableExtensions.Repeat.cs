/*
 * Extension methods on sequences for finding duplicates, joining items into text, running
 * callbacks with a combined boolean result, set-style comparisons, splitting into chunks, ordering
 * by dependency and searching nested levels. The simpler FindDistinctDuplicates and
 * ContainsDuplicates overloads pass an identity selector and a comparer to the general overload,
 * which does the work. FindDistinctDuplicates, OrderByDependency and TakeMany are iterators, so
 * they only run when the result is enumerated. The callback helpers, the string builders and
 * TryCast read the whole source at the call. Several methods enumerate the source more than once,
 * so the source should give the same items each time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Core.Utilities;
using Core.Utilities.Assertion;
using Core.Utilities.Generic;

namespace System.Collections.Generic
{
    internal static class IEnumerableExtensions
    {
        public static IEnumerable<T> FindDistinctDuplicates<T>(this IEnumerable<T> x)
            where T : IEquatable<T>
        {
            return x.FindDistinctDuplicates(by => by);
        }
        
        public static IEnumerable<T> FindDistinctDuplicates<T, T1>(this IEnumerable<T> x, Func<T, T1> selector)
            where T1 : IEquatable<T1>
        {
            return x.FindDistinctDuplicates(selector, new EquatableComparer<T1>());
        }
        
        /// <summary>
        /// Two sets are used: the first records every key seen and the second records keys already
        /// reported. For example, the keys a, b, a, a, b yield the second item (the first repeat of
        /// a) and the fifth item (the first repeat of b). The item returned is the first repeat,
        /// not the first occurrence.
        /// </summary>
        public static IEnumerable<T> FindDistinctDuplicates<T, T1>(this IEnumerable<T> x, Func<T, T1> selector, IEqualityComparer<T1> comparer)
        {
            var seen = new HashSet<T1>(comparer);
            var seenDuplicate = new HashSet<T1>(comparer);
            foreach (var item in x)
            {
                if (seen.Add(selector(item)) == false)
                    if (seenDuplicate.Add(selector(item)))
                        yield return item;
            }
        }
        
		public static bool ContainsDuplicates<T, T1>(this IEnumerable<T> x, Func<T, T1> selector, IEqualityComparer<T1> comparer = null)
		{
			var hashSet = (comparer != null ? new HashSet<T1>(comparer):new HashSet<T1>());
			// Any stops at the first key the set has already seen, so the rest of the source is
			// not read. The identity overload below passes no comparer, which selects the default
			// HashSet comparer.
			return x.Any(_ => hashSet.Add(selector(_))==false);
		}

		public static bool ContainsDuplicates<T>(this IEnumerable<T> x)
		{
			return x.ContainsDuplicates(by => by);
		}
		
        public static IEnumerable<T> WhereAll<T>(this IEnumerable<T> x, IEnumerable<Func<T, bool>> predicates)
        {
            // An empty predicate list passes every item. The predicate list is enumerated again
            // for each item, and checking stops at the first predicate that fails.
            return x.Where(_ => predicates.All(predicate => predicate(_)));
        }

        public static string ToString<T>(this IEnumerable<T> x, string innerSeperator)
        {
            Assert.IsNotNull(x);
            var stringBuilder = new StringBuilder();
            using (var enumerator = x.GetEnumerator())
                while (enumerator.MoveNext())
                {
                    var hack_workaround_bug494108_ItemNull = enumerator.Current;
                    // The separator is chosen by checking whether the builder has any text. If the
                    // leading items print as empty text, no separator is added until something has
                    // been written.
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(innerSeperator + Environment.NewLine);
                    stringBuilder.Append(hack_workaround_bug494108_ItemNull);
                }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Puts the inner separator and a newline between items, but uses newline, last separator,
        /// newline before the final item. For the items a, b, c with "," and "and", the result is
        /// "a," newline "b" newline "and" newline "c".
        /// </summary>
        public static string ToString<T>(this IEnumerable<T> x, string innerSeperator, string lastInnerSeperator)
        {
            Assert.IsNotNull(x);
            var i = 1;
            StringBuilder sb = new StringBuilder();
            foreach (var item in x)
            {
                if (sb.Length > 0)
                {
                    // i is the 1-based position of the current item, so this branch runs only for
                    // the last item. x.Count() enumerates the source again on each pass.
                    if (i == x.Count())
                    {
                        sb.Append(Environment.NewLine + lastInnerSeperator + Environment.NewLine);
                    }
                    else
                    {
                        sb.Append(innerSeperator + Environment.NewLine);
                    }
                }
                // Concatenating with an empty string turns a null item into empty text instead of
                // throwing.
                sb.Append("" + item);
                ++i;
            }
            return sb.ToString();
        }

        [DebuggerStepThrough]
        public static IEnumerable<TTo> TryCast<TTo>(this IEnumerable x)
        {
            if (x == null)
                return new TTo[0];

            try
            {
                // ToList runs every cast inside the try block, so a failure is caught here rather
                // than later by the caller. The result is all or nothing: one item that cannot be
                // cast makes the whole result empty.
                return (from _ in x.Cast<TTo>()
                        select _).ToList();
            }
            catch (InvalidCastException)
            {
                return new TTo[0];
            }
        }
		#region EachReturnTrueIfAnyTrue

        public static bool EachReturnTrueIfAnyTrue<T>(this IEnumerable<T> x, Func<T, bool> action)
        {
            Assert.IsNotNull(x);
            var result = false;
            Assert.IsNotNull(action);
            using (var enumerator = x.GetEnumerator())
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // The action is called before result is read, so || never skips it. Every item
                    // is processed even after some call has returned true.
                    result = action(item) || result;
                }
            return result;
        }

		#endregion

        #region EachBreakLoopWhenFalse

        /// <summary>
        /// Returns true when the sequence is empty or every call returned true. Returns false as
        /// soon as one call returns false, and no later items are visited.
        /// </summary>
        public static bool EachBreakLoopWhenFalse<T>(this IEnumerable<T> x, Func<T, bool> action)
        {
            Assert.IsNotNull(x);
            var shouldContinue = true;
            Assert.IsNotNull(action);
            using (var enumerator = x.GetEnumerator())
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    shouldContinue = action(item);
                    if (shouldContinue == false)
                        break;
                }
            return shouldContinue;
        }

        #endregion

        [DebuggerStepThrough]
        public static IEnumerable<T> Each<T>(this IEnumerable<T> x, Action<T> action)
        {
            Assert.IsNotNull(x, "x in Must Be Not Null (IEnumerable.Each(Action))");
            Assert.IsNotNull(action, "action Must Be Not Null (IEnumerable.Each(Action))");

            using (var enumerator = x.GetEnumerator())
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    action(item);
                }
            // The source is returned for chaining after it has been fully enumerated. Enumerating
            // the returned value again reads the source again.
            return x;
        }

        public static IEnumerable Each(this IEnumerable x, Action<object> action)
        {
            Assert.IsNotNull(x, "x in Must Be Not Null (IEnumerable.Each(IEnumerable,Action))");
            Assert.IsNotNull(action, "action Must Be Not Null (IEnumerable.Each(IEnumerable,Action))");

            foreach (var item in x)
                action(item);
            return x;
        }

        [DebuggerStepThrough]
        public static IEnumerable<T> SymmetricDifference<T>(this IEnumerable<T> x, IEnumerable<T> y)
        {
            // Except behaves as a set operation, so duplicates within either side collapse into
            // one. The result is built lazily and reads both inputs when enumerated.
            var firstNotSecond = x.Except(y);
            var secondNotFirst = y.Except(x);

            return firstNotSecond.Concat(secondNotFirst);
        }

        [DebuggerStepThrough]
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> x)
        {
            if (x != null)
                return x.Any() == false;
            return true;
        }

        [DebuggerStepThrough]
        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> x)
        {
            if (x == null)
                return false;

            return x.Any();
        }

        public static ISet<T> ToSet<T>(this IEnumerable<T> x)
        {
            if (x == null)
                throw new ArgumentNullException("x");

            // Items that are equal under the default comparer are kept once.
            return new HashSet<T>(x);
        }

        public static ISet<TValue> ToSet<TSource, TValue>(this IEnumerable<TSource> x, Func<TSource, TValue> select)
        {
            if (x == null)
                throw new ArgumentNullException("x");
            if (select == null)
                throw new ArgumentNullException("select");
            return (from item in x
                    select @select(item)).ToSet();
        }

        /// <summary>
        /// Each element is emitted after the elements its dependency key points to. For example, if
        /// A depends on B and B depends on nothing, the input A, B gives B, A. Only the first
        /// element reached for each key is emitted, so later elements with a repeated key are
        /// dropped. The source is scanned again for every dependency lookup.
        /// </summary>
        public static IEnumerable<TSource> OrderByDependency<TSource, TKey>(
            this IEnumerable<TSource> x,
            Func<TSource, TKey> keySelector,
            Func<TSource, TKey> dependencySelector,
            IEqualityComparer<TKey> comparer
            )
        {
            var seenKeys = new HashSet<TKey>(comparer);
            foreach (var element in x)
            {
                var key = keySelector(element);
                foreach (
                    var result in
                        MassPluckyWeaselInternal(element, key, x, seenKeys, keySelector, dependencySelector, comparer))
                    yield return result;
            }
        }

        private static IEnumerable<T> MassPluckyWeaselInternal<T, TKey>(
            T element,
            TKey key,
            IEnumerable<T> source,
            ICollection<TKey> seenKeys,
            Func<T, TKey> keySelector,
            Func<T, TKey> dependencySelector,
            IEqualityComparer<TKey> comparer
            )
        {
            // The key is marked as seen before recursing, so a cycle ends. For example, with A
            // depending on B and B depending on A, A is marked, then B is visited and finds A
            // already seen. The output is B, then A.
            if (!seenKeys.Contains(key))
            {
                seenKeys.Add(key);
                var dependencyKey = dependencySelector(element);
                // A null dependency, or an element that depends on its own key, has nothing to
                // emit first.
                if (dependencyKey != null
                    && !comparer.Equals(key, dependencyKey))
                    foreach (
                        var subElement in
                            source.Where(by => comparer.Equals(keySelector(by), dependencyKey)))
                        foreach (
                            var result in
                                MassPluckyWeaselInternal(subElement, dependencyKey, source, seenKeys, keySelector,
                                                         dependencySelector, comparer))
                            yield return result;
                yield return element;
            }
        }

        /// <summary>
        /// Searches level by level. It checks the current items, and if none matches it flattens
        /// their children with the selector and searches that level. It returns default once a
        /// level is empty.
        /// </summary>
        public static T FirstOrDefaultFromMany<T>(this IEnumerable<T> x, Func<T, IEnumerable<T>> selector,
                                                  Predicate<T> condition)
        {
            if (x == null || x.Any() == false)
                return default(T);
            var result = x.FirstOrDefault(by => condition(by));
            // A match equal to default(T), such as 0 for int, cannot be told apart from no match,
            // so the search goes on to the next level.
            return (Equals(result, default(T)) == false)
                       ? result
                       : x.SelectMany(selector).FirstOrDefaultFromMany(selector, condition);
        }

        public static IEnumerable<T> AsEnumerable<T>(params T[] x)
        {
            return x;
        }

        public static string ToText<T>(this IEnumerable<T> x)
        {
            // Each item is printed by calling its ToString inside the lambda.
            return x.ToText(by => by.ToString());
        }

        public static string ToText<T>(this IEnumerable<T> x, Func<T, string> asString)
        {
            var result = new StringBuilder();
            Assert.IsNotNull(x, "x in ToText(IEnumerable,func<string>) method is not supposed to be null");
            Assert.IsNotNull(asString);
            using (var enumerator = x.GetEnumerator())
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // AppendLine also ends the last item with a newline.
                    result.AppendLine(asString(item));
                }
            return result.ToString();
        }

        public static IEnumerable<T> Intersect<T>(this IEnumerable<T> x, IEnumerable<T> y,
                                                  Func<T, T, bool> compareFunction, Func<T, int> hashFunction)
        {
            return x.Intersect(y, new LambdaEqualityComparer<T>(compareFunction, hashFunction));
        }

        public static IEnumerable<T> Except<T>(this IEnumerable<T> x, IEnumerable<T> y, Func<T, T, bool> compareFunction,
                                               Func<T, int> hashFunction)
        {
            return x.Except(y, new LambdaEqualityComparer<T>(compareFunction, hashFunction));
        }

        public static IEnumerable<T> Union<T>(this IEnumerable<T> x, IEnumerable<T> y, Func<T, T, bool> compareFunction,
                                              Func<T, int> hashFunction)
        {
            return x.Union(y, new LambdaEqualityComparer<T>(compareFunction, hashFunction));
        }

        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> x, Func<T, T, bool> compareFunction,
                                                 Func<T, int> hashFunction)
        {
            return x.Distinct(new LambdaEqualityComparer<T>(compareFunction, hashFunction));
        }

        public static bool ContainsSameElements<T>(this IEnumerable<T> x, IEnumerable<T> y)
        {
            // Only counts and both directions of Except are compared, so {a, a, b} and {a, b, b}
            // count as equal.
            if (x.Count() != y.Count())
                return false;
            return x.Except(y).Any() == false && y.Except(x).Any() == false;
        }

        public static TDestination[] ToArray<TSource, TDestination>(this IEnumerable<TSource> x,
                                                                    Func<TSource, TDestination> selector)
        {
            return x.Select(selector).ToArray();
        }

        /// <summary>
        /// Splits the source into consecutive lists of count items, with a shorter final list for
        /// any leftover items. For example, five items with count 2 give [a,b], [c,d], [e].
        /// </summary>
        public static IEnumerable<IEnumerable<T>> TakeMany<T>(this IEnumerable<T> x, int count)
        {
            var bucket = new List<T>(count);
            var bucketIndex = 0;
            using (var enumerator = x.GetEnumerator())
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    bucket.Add(item);
                    bucketIndex++;

                    if (bucketIndex == count)
                    {
                        yield return bucket;
                        bucketIndex = 0;
                        // A fresh list is created after each yield, so a chunk already handed out
                        // is not changed by later items.
                        bucket = new List<T>(count);
                    }
                }
            // An empty source, or one whose length divides exactly by count, produces no trailing
            // empty chunk.
            if (bucket.Any() == false)
                yield break;
            yield return bucket;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId = "watchdogBoundary")]
        public static bool AtLeast<T>(this IEnumerable<T> x, int count, int watchdogBoundary = 5)
        {
            Assert.IsNotNull(x);
            Assert.IsTrue(count >= 0);
            // Skipping count-1 items leaves an item only if there are at least count. For count 3,
            // Skip(2).Any() is true for three or more items. Any stops early, so the source is
            // read no further than needed.
            var oneLessThanCount = count - 1;
            if (count > 0)
                return x.Skip(oneLessThanCount).Any();
            // Every sequence holds at least zero items.
            return true;
        }

        public static IEnumerable<IGrouping<TKey, T>> FindGroupsWithDuplicates<T, TKey>(this IEnumerable<T> x,
                                                                                        Func<T, TKey> keySelector)
        {
            // Only keys shared by two or more items are kept, and each group lists all the items
            // with that key.
            return x.GroupBy(keySelector, by => by).Where(by => by.AtLeast(2));
        }
    }
}
