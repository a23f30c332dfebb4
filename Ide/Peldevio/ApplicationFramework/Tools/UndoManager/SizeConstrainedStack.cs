using System.Collections;
using System.Collections.Generic;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.UndoManager
{
    /// <summary>
    /// Class provides basic stack with possibility to limit lenght of the stack. 
    /// </summary>
    /// <typeparam name="T">Any datatype of stored values</typeparam>
    public class SizeConstrainedStack<T> : IEnumerable<T>
    {
        private readonly LinkedList<T> list;
        private readonly int maxSize;

        internal SizeConstrainedStack(int maxSize)
        {
            // The maximum size must be at least 1; a value of zero or less fails the assertion.
            Assert.IsTrue(maxSize > 0, SR.MaxSizeShouldBePositive);

            this.list = new LinkedList<T>();
            this.maxSize = maxSize;
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        internal int Count => this.list.Count;
        
        /// <summary>
        /// Throws on an empty stack, because First is null.
        /// </summary>
        internal T Peek()
        {
            return this.list.First.Value;
        }

        internal void Push(T element)
        {
            // The newest element is kept at the head of the list, and trimming removes from the
            // tail.
            this.list.AddFirst(element);
            this.MaintainSize();
        }

        /// <summary>
        /// Throws on an empty stack, because First is null.
        /// </summary>
        internal T Pop()
        {
            T result = this.list.First.Value;
            this.list.RemoveFirst();
            return result;
        }

        internal void Clear()
        {
            this.list.Clear();
        }

        /// <summary>
        /// Permit to look forward on next element while popping ahead of it
        /// </summary>
        /// <returns>Element which is beofre <see cref="Peek"/>. Nonparam type if there is no element</returns>
        internal T PeekNext()
        {
            // With exactly one element this returns default(T), which means null for reference
            // types. On an empty stack it throws, because First is null.
            if (this.list.First.Next == null)
            {
                return default(T);
            }

            return this.list.First.Next.Value;
        }

        private void MaintainSize()
        {
            // Dropping the oldest elements keeps the count at most maxSize. For example, with
            // maxSize 3, pushing A, B, C, D leaves D, C, B.
            while (this.list.Count > this.maxSize)
            {
                this.list.RemoveLast();
            }
        }

        /// <inheritdoc />
        public IEnumerator<T> GetEnumerator()
        {
            // Enumeration runs from the newest element to the oldest.
            return this.list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
