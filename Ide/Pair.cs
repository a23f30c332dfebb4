using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Immutable two-item value used as a composite key; equality and hash code are both computed from
/// the two items, so pairs with equal items match in dictionaries and sets.
/// </summary>
internal sealed class Pair<T0, T1>
{
    /// <summary>
    /// 1st Item of this pair.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 first;

    /// <summary>
    /// 2nd Item of this pair.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 second;

    /// <summary>
    /// 1st Item of this pair.
    /// </summary>
    public T0 First => first;

    /// <summary>
    /// 2nd Item of this pair.
    /// </summary>
    public T1 Second => second;

    /// <summary>Initializes a new instance of the <see cref="Pair{T0,T1}" /> class.</summary>
    /// <param name="first">The 1st item.</param>
    /// <param name="second">The 2nd item.</param>
    [DebuggerHidden]
    public Pair(T0 first, T1 second)
    {
        this.first = first;
        this.second = second;
    }

    /// <summary>
    /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        // The "as" cast yields null for any other type, including a Pair with different type
        // arguments, so such objects are never equal to this one.
        Pair<T0, T1> other = obj as Pair<T0, T1>;
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other == null)
        {
            return false;
        }

        // Default comparers treat two null items as equal and never throw on null.
        return EqualityComparer<T0>.Default.Equals(first, other.first)
            && EqualityComparer<T1>.Default.Equals(second, other.second);
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
    /// </returns>
    [DebuggerHidden]
    public override int GetHashCode()
    {
        // Null items hash through the default comparer without throwing. The arithmetic is
        // unchecked, so overflow wraps instead of failing. Swapping the items usually changes the
        // hash, because the first item is multiplied by 255.
        return (255 * 255 + EqualityComparer<T0>.Default.GetHashCode(first)) * 255 + EqualityComparer<T1>.Default.GetHashCode(second);
    }

    /// <summary>
    /// Converts to string.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents the current <see cref="Pair{T0,T1}" />.
    /// </returns>
    [DebuggerHidden]
    public override string ToString()
    {
        // The doubled braces print literal braces, so an item of 1 and 2 gives {Left = '1', Right
        // = '2'}. Null items print as empty quotes.
        return string.Format(null, "{{Left = \'{0}\', Right = \'{1}\'}}", new object[] { first?.ToString(), second?.ToString() });
    }
}
