using System;
using System.ComponentModel;
using Core.Utilities.Assertion;

/// <summary>
/// Represents a <see cref="LazyValue{T}"/> that calls the value factory only when
/// it's first time accessed.
/// </summary>
/// <typeparam name="T">The type of the value.</typeparam>
[EditorBrowsable(EditorBrowsableState.Never)]
internal class LazyValue<T>
{
    private readonly Func<T> valueFactory;
    private T value;
    private volatile bool hasValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="LazyValue{T}"/> class.
    /// </summary>
    /// <param name="valueFactory">The value factory.</param>
    public LazyValue(Func<T> valueFactory)
    {
        Assert.IsNotNull(valueFactory, "Value factory cannot be null");

        this.valueFactory = valueFactory;
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <value>An instance of type <typeparamref name="T"/>.</value>
    public T Value
    {
        get
        {
            if (!this.hasValue)
            {
                lock (this.valueFactory)
                {
                    if (!this.hasValue)
                    {
                        this.value = this.valueFactory.Invoke();
                        this.hasValue = true;
                    }
                }
            }

            return this.value;
        }
    }
}
