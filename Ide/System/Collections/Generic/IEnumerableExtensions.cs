namespace System.Collections.Generic
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text;
    using Core.Utilities.Assertion;
    using Core.Utilities.Generic;

    public static class IEnumerableExtensions
    {
        public static IEnumerable<T> FindDistinctDuplicates<T>(this IEnumerable<T> source)
            where T : IEquatable<T>
        {
            return source.FindDistinctDuplicates(x => x);
        }

        public static IEnumerable<T> FindDistinctDuplicates<T, T1>(this IEnumerable<T> source, Func<T, T1> selector)
            where T1 : IEquatable<T1>
        {
            return source.FindDistinctDuplicates(selector, new EquatableComparer<T1>());
        }

        /// <summary>
        /// A null equalityComparer falls back to the default comparer of T1. Results are produced
        /// lazily as source is enumerated.
        /// </summary>
        public static IEnumerable<T> FindDistinctDuplicates<T, T1>(this IEnumerable<T> source, Func<T, T1> selector, IEqualityComparer<T1> equalityComparer)
        {
            HashSet<T1> collected;
            HashSet<T1> duplicates;

            if (equalityComparer != null)
            {
                collected = new HashSet<T1>(equalityComparer);
                duplicates = new HashSet<T1>(equalityComparer);
            }
            else
            {
                collected = new HashSet<T1>();
                duplicates = new HashSet<T1>();
            }

            foreach (var item in source)
            {
                // selector runs a second time only for values already collected, so each duplicate
                // value yields the item at its second occurrence, and later occurrences yield
                // nothing. For keys 1, 2, 1, 1, 2 the output is the third and fifth items.
                if (!collected.Add(selector(item)) && duplicates.Add(selector(item)))
                {
                    yield return item;
                }
            }
        }

        public static bool ContainsDuplicates<T, T1>(this IEnumerable<T> source, Func<T, T1> selector, IEqualityComparer<T1> equalityComparer = null)
        {
            HashSet<T1> collected = (equalityComparer != null) ? new HashSet<T1>(equalityComparer) : new HashSet<T1>();
            // Any stops at the first value that fails to be added, so the selector is not run on
            // items after the first duplicate.
            return (source.Any(x => collected.Add(selector(x)) == false));
        }

        public static bool ContainsDuplicates<T>(this IEnumerable<T> source)
        {
            return source.ContainsDuplicates(x => x);
        }

        public static IEnumerable<T> WhereAll<T>(this IEnumerable<T> source, IEnumerable<Func<T, bool>> predicates)
        {
            // predicates is enumerated again for every item, and All stops at the first predicate
            // that fails.
            return source.Where(x => predicates.All(f => f(x)));
        }

        public static string ToString<T>(this IEnumerable<T> list, string separator)
        {
            Assert.IsNotNull(list);

            StringBuilder returnString = new StringBuilder();

            foreach (T value in list)
            {
                // The length check decides whether a separator is due, so an item whose text is
                // empty adds no separator before the next item.
                if (returnString.Length > 0)
                {
                    returnString.Append(separator + " ");
                }

                returnString.Append(value);
            }

            return returnString.ToString();
        }

        public static string ToString<T>(this IEnumerable<T> list, string separator, string lastPositionSeparatedWith)
        {
            Assert.IsNotNull(list);

            Int32 i = 1;
            StringBuilder returnString = new StringBuilder();

            foreach (T value in list)
            {
                if (returnString.Length > 0)
                {
                    // Count() re-enumerates list on every pass, so a sequence that cannot be read
                    // twice will not work here, and a long one takes quadratic time. For a, b, c
                    // with separator "," and "and" the text is "a, b and c".
                    if (i == list.Count())
                    {
                        returnString.Append(" " + lastPositionSeparatedWith + " ");
                    }
                    else
                    {
                        returnString.Append(separator + " ");
                    }
                }

                returnString.Append(value);
                i += 1;
            }

            return returnString.ToString();
        }

        [DebuggerStepThrough]
        public static IEnumerable<TTo> TryCast<TTo>(this IEnumerable collection)
        {
            if (collection == null)
            {
                return new TTo[0];
            }

            try
            {
                // ToList forces the whole cast up front, so any item that cannot be cast makes the
                // result empty rather than partly filled. A null item casts without error when TTo
                // is a reference type.
                return collection.Cast<TTo>().ToList();
            }
            catch (InvalidCastException)
            {
                return new TTo[0];
            }
        }

        /// <summary>Returns true if any action returns true.</summary>
        /// <remarks>Runs the action for each value and returns true if any of the actions returned true.</remarks>
        public static bool EachReturnTrueIfAnyTrue<T>(this IEnumerable<T> values, Func<T, bool> actionOnValue)
        {
            Assert.IsNotNull(values);
            Assert.IsNotNull(actionOnValue);

            bool returnValue = false;

            foreach (T item in values)
            {
                // The non-short-circuit | keeps actionOnValue running on every item even after one
                // has returned true.
                returnValue = actionOnValue(item) | returnValue;
            }

            return returnValue;
        }

        /// <summary>Runs the action for each value until an action returns false, and returns the result
        /// of the last action that was run.</summary>
        public static bool EachBreakLoopWhenFalse<T>(this IEnumerable<T> values, Func<T, bool> actionOnValue)
        {
            Assert.IsNotNull(values);
            Assert.IsNotNull(actionOnValue);

            // An empty sequence returns false, even though no action ever returned false.
            bool returnValue = false;

            foreach (T item in values)
            {
                returnValue = actionOnValue(item);

                if (returnValue == false)
                {
                    break;
                }
            }

            return returnValue;
        }

        [DebuggerStepThrough]
        public static IEnumerable<T> Each<T>(this IEnumerable<T> values, Action<T> eachAction)
        {
            Assert.IsNotNull(values);
            Assert.IsNotNull(eachAction);

            foreach (T item in values)
            {
                eachAction(item);
            }

            return values;
        }

        public static IEnumerable Each(this IEnumerable values, Action<object> eachAction)
        {
            Assert.IsNotNull(values);
            Assert.IsNotNull(eachAction);

            foreach (object item in values)
            {
                eachAction(item);
            }

            return values;
        }

        [DebuggerStepThrough]
        public static IEnumerable<T> SymmetricDifference<T>(this IEnumerable<T> values, IEnumerable<T> comparisonValues)
        {
            // Except removes duplicates, so each side contributes every value it does not share
            // only once, and both inputs are enumerated twice.
            var firstList = values.Except(comparisonValues);
            var secondList = comparisonValues.Except(values);
            return firstList.Concat(secondList);
        }

        [DebuggerStepThrough]
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return (items == null || items.Any() == false);
        }

        [DebuggerStepThrough]
        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return (items != null && items.Any());
        }

        public static ISet<T> ToSet<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            return new HashSet<T>(source);
        }

        public static ISet<TValue> ToSet<TSource, TValue>(this IEnumerable<TSource> source, Func<TSource, TValue> valueSelector)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (valueSelector == null)
            {
                throw new ArgumentNullException("valueSelector");
            }

            return source.Select(valueSelector).ToSet();
        }

        /// <summary>
        /// Lazily yields each item once, each after the item its dependencySelector points at, for
        /// example with keys A, B, C and dependencies B on C and C on A, the output is A, B, C
        /// whatever the input order. The sources sequence is enumerated again for each dependency
        /// lookup, so it should be a materialized collection.
        /// </summary>
        public static IEnumerable<TSource> OrderByDependency<TSource, TKey>(this IEnumerable<TSource> sources, Func<TSource, TKey> keySelector, Func<TSource, TKey> dependencySelector, IEqualityComparer<TKey> comparer)
        {
            var processed = new HashSet<TKey>(comparer);

            foreach (var item in sources)
            {
                foreach (var processedItem in FirstOrDefaultFromMany(item, keySelector(item), sources, processed, keySelector, dependencySelector, comparer))
                {
                    yield return processedItem;
                }
            }
        }

        /// <summary>
        /// Emits every node after the nodes it depends on, following the dependency chain depth
        /// first. A key is marked processed before its dependency is visited, so a cycle stops at
        /// the first repeated key instead of recursing forever; in that case the cycle's members
        /// come out in discovery order, not dependency order.
        /// </summary>
        private static IEnumerable<T> FirstOrDefaultFromMany<T, TKey>(T node, TKey key, IEnumerable<T> nodes, ICollection<TKey> processed, Func<T, TKey> keySelector, Func<T, TKey> dependencySelector, IEqualityComparer<TKey> comparer)
        {
            if (processed.Contains(key))
            {
                yield break;
            }

            processed.Add(key);

            var dependency = dependencySelector(node);

            // A null dependency or one equal to the node's own key means the node is a root, so
            // nothing is emitted ahead of it.
            if (dependency != null && !comparer.Equals(key, dependency))
            {
                // Every node whose key matches the dependency is visited, but only the first of
                // them gets through, because the shared dependency key is already in processed by
                // the time the second one is tried.
                foreach (var dependsOnNode in nodes.Where(x => comparer.Equals(keySelector(x), dependency)))
                {
                    foreach (var item in FirstOrDefaultFromMany(dependsOnNode, dependency, nodes, processed, keySelector, dependencySelector, comparer))
                    {
                        yield return item;
                    }
                }
            }

            yield return node;
        }

        /// <summary>
        /// Finds and returns the first object that satisfies the specified condition,
        /// searching the source first and then the children of each level, one level at a time.
        /// </summary>
        /// <typeparam name="T">The type of object.</typeparam>
        /// <param name="source">The source to search.</param>
        /// <param name="childrenSelector">The function by which this 
        /// searches the children of each object.</param>
        /// <param name="condition">The condition which the object has to
        /// satisfy.</param>
        /// <returns>The first object that
        /// satisfies the specified condition.</returns>
        public static T FirstOrDefaultFromMany<T>(this IEnumerable<T> source,
           Func<T, IEnumerable<T>> childrenSelector,
           Predicate<T> condition)
        {
            if (source == null)
            {
                return default(T);
            }

            if (!source.Any())
            {
                return default(T);
            }

            T item = source.FirstOrDefault(x => condition(x));
            // An item that matches the condition but equals default(T), such as null or zero,
            // counts as not found, and the search goes on into the next level.
            if (!object.Equals(item, default(T)))
            {
                return item;
            }
            else
            {
                // Breadth-first search: the whole current level is tested before any child is
                // looked at. The recursion ends only when a level is empty, so a cyclic hierarchy
                // with no match never terminates.
                return source.SelectMany(childrenSelector)
                     .FirstOrDefaultFromMany(childrenSelector, condition);
            }
        }

        public static IEnumerable<T> AsEnumerable<T>(params T[] members)
        {
            return members;
        }

        public static string ToText<T>(this IEnumerable<T> source)
        {
            // x.ToString() throws on a null item, and each item's text, the last one included,
            // ends with a line break.
            return source.ToText(x => x.ToString());
        }

        public static string ToText<T>(this IEnumerable<T> source, Func<T, string> toStringProvider)
        {
            StringBuilder text = new StringBuilder();

            Assert.IsNotNull(source);
            Assert.IsNotNull(toStringProvider);

            foreach (T item in source)
            {
                text.AppendLine(toStringProvider(item));
            }

            return text.ToString();
        }

        /// <summary> 
        /// Returns an IEnumerable<T> that contains all items from first that are also present in second.
        /// Identical to source.Intersect() but takes a predicate to evaluate equality
        /// </summary>
        /// <typeparam name="T">The type of items to iterate over.</typeparam>
        /// <param name="first">The collection from which the items are returned.</param>
        /// <param name="second">The collection whose items are looked for in first.</param>
        /// <param name="predicate">The predicate to evaluate equality.</param>
        /// <param name="hashFunc">A function used to improve performance by comparing hash values first instead of using the predicate on all items.</param>
        /// <returns>The intersection of the set of objects.</returns>
        public static IEnumerable<T> Intersect<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> predicate, Func<T, Int32> hashFunc)
        {
            // hashFunc must give equal hashes to items that predicate calls equal, or matching
            // items may never be compared.
            var customComparer = new LambdaEqualityComparer<T>(predicate, hashFunc);
            return first.Intersect(second, customComparer);
        }

        /// <summary> 
        /// Returns an IEnumerable<T> that contains all items from first that are not present in second.
        /// Identical to source.Except() but takes a predicate to evaluate equality
        /// </summary>
        /// <typeparam name="T">The type of items to iterate over.</typeparam>
        /// <param name="first">The collection from which the items are returned.</param>
        /// <param name="second">The collection from which the items are removed.</param>
        /// <param name="predicate">The predicate to evaluate equality.</param>
        /// <param name="hashFunc">A function used to improve performance by comparing hash values first instead of using the predicate on all items.</param>
        /// <returns>The items of first that are not present in second.</returns>
        public static IEnumerable<T> Except<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> predicate, Func<T, Int32> hashFunc)
        {
            var customComparer = new LambdaEqualityComparer<T>(predicate, hashFunc);
            return first.Except(second, customComparer);
        }

        /// <summary> 
        /// Returns an IEnumerable<T> that contains all items from the first list and then all the remaining unique items from the second list.
        /// Identical to source.Concat() but also removes duplicates
        /// </summary>
        /// <typeparam name="T">The type of items to iterate over.</typeparam>
        /// <param name="first">The first collection.</param>
        /// <param name="second">The second collection.</param>
        /// <param name="predicate">The predicate to evaluate equality.</param>
        /// <param name="hashFunc">A function used to improve performance by comparing hash values first instead of using the predicate on all items.</param>
        /// <returns>The unique items of both collections.</returns>
        public static IEnumerable<T> Union<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> predicate, Func<T, Int32> hashFunc)
        {
            var customComparer = new LambdaEqualityComparer<T>(predicate, hashFunc);
            return first.Union(second, customComparer);
        }

        /// <summary>
        /// Returns an IEnumerable<T> that contains all the distinct i.e unique items from the list.
        /// Identical to source.Distinct() but takes a predicate to evaluate equality to decide which items are distinct.
        /// </summary>
        /// <typeparam name="T">The type of the item over which to iterate.</typeparam>
        /// <param name="first">The collection which is used to return the unique items.</param>
        /// <param name="predicate">The predicate to evaluate equality.</param>
        /// <param name="hashFunc">A function used to improve performance by comparing hash values first instead of using the predicate on all items.</param>
        /// <returns>The unique set of objects from the list.</returns>
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> first, Func<T, T, bool> predicate, Func<T, Int32> hashFunc)
        {
            var customComparer = new LambdaEqualityComparer<T>(predicate, hashFunc);
            return first.Distinct(customComparer);
        }

        /// <summary>  Compares two IEnumerables to see if they have both the same number of items and if each item in the first list is in the second list. This function can be used to compare IEnumerables that are not ordered the same as the other.
        /// <para>    1.)  Compare the count of items from the first list to the count of items from the second list.
        /// </para> <para>    2.)  If the counts are not the same then return false meaning that these lists are not equal.
        /// </para> <para>    3.)  If the counts are the same then count how often each item of the first list occurs in each list.
        /// </para> <para>    4.)  If every item occurs equally often in both lists then return true meaning that these lists are equal.
        /// </para>
        /// </summary>
        /// <typeparam name="T">The type of objects to compare. </typeparam>
        /// <param name="first">The first list.</param>
        /// <param name="second">The second list. </param>
        /// <returns>Returns a value of true if both lists contain the same items and a value of false otherwise. </returns>
        public static bool ContainsSameElements<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            // If the counts do not match then the lists are obviously not the same.
            if (first.Count() != second.Count())
            {
                return false;
            }
            // Determine if every item in first occurs equally often in second / return true if so the lists are the same
            else
            {
                return first.GroupBy(x => x).All(g => g.Count() == second.Count(y => EqualityComparer<T>.Default.Equals(y, g.Key)));
            }
        }

        /// <summary>
        /// Applies a transform function to each element of a collection
        /// and returns an array of the results.
        /// </summary>
        public static TDestination[] ToArray<TSource, TDestination>(this IEnumerable<TSource> enumerable, Func<TSource, TDestination> predicate)
        {
            return enumerable.Select(predicate).ToArray();
        }

        /// <summary>
        /// Transforms source enumerable into a sequence of lists
        /// where each one is at most count length of the source enumerable
        /// </summary>
        /// <typeparam name="T">The type of the elements of the source.</typeparam>
        public static IEnumerable<IEnumerable<T>> TakeMany<T>(this IEnumerable<T> enumerable, Int32 count)
        {
            List<T> tempList = new List<T>(count);
            Int32 limitIterator = 0;

            foreach (var item in enumerable)
            {
                // Fills batches of exactly count items and starts a new list after each yield, so
                // each batch handed out is never changed afterwards. A count of zero or less never
                // matches limitIterator, so everything comes out in one batch, and a negative
                // count throws when the list is created.
                limitIterator += 1;

                if (limitIterator != count)
                {
                    tempList.Add(item);
                }
                else
                {
                    tempList.Add(item);
                    yield return tempList; //Return the count of items to the caller (up to the desired count)
                    tempList = new List<T>(count);
                    limitIterator = 0;
                }
            }

            // The trailing partial batch is returned only when it holds items, so an empty source
            // yields no batches at all.
            if (tempList.Any())
            {
                yield return tempList;
            }
        }

        /// <summary>
        /// Determines whether a sequence contains at least count elements.
        /// </summary>
        /// <typeparam name="T">The type of the elements of source.</typeparam>
        /// <param name="enumerable">An System.Collections.Generic.IEnumerable&lt;T&gt; to check for a minimum size at least count.</param>
        /// <param name="numberOfElements">The minimum size of the sequence at least count or not.</param>
        /// <returns>true if the source sequence contains at least count elements; otherwise, false.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "watchdogBoundary")]
        public static bool AtLeast<T>(this IEnumerable<T> enumerable, int numberOfElements, int watchdogBoundary = 5)
        {
            Assert.IsNotNull(enumerable);

            // Only numberOfElements is checked here, and negative values fail the assertion.
            // watchdogBoundary is accepted but never read.
            Assert.IsTrue(numberOfElements >= 0, "About to perform count operation that exceeds watchdog boundary.");

            if (numberOfElements <= 0)
            {
                return true;
            }
            else
            {
                // Skipping numberOfElements minus one items and then asking for one more
                // enumerates at most numberOfElements items, so an infinite sequence is fine. For
                // example, AtLeast(3) skips 2 and then checks for a third.
                int i = numberOfElements - 1;
                return enumerable.Skip(i).Any();
            }
        }

        public static IEnumerable<IGrouping<TKey, T>> FindGroupsWithDuplicates<T, TKey>(this IEnumerable<T> globalDataItems, Func<T, TKey> groupFunc)
        {
            // A group is reported only when two or more items share its key. The second argument
            // to AtLeast has no effect on the result.
            var resultsWithDuplicates = globalDataItems.GroupBy(groupFunc, x => x).Where(x => x.AtLeast(2, 10));
            return resultsWithDuplicates;
        }
    }
}
