namespace Core.Api.Utilities {
   using System;
  using Weldera.Signature;
  using Core.Utilities.Utilities;

  /// <summary>
	/// Represents an object that is only created once the Value property is invoked.
  /// </summary>
  /// <typeparam name="T">The type of the Lazy object</typeparam>
  /// <remarks>Wrapper, since Core-library does not support extension methods!</remarks>
  internal sealed class LazyCFWrapper<T> : ILazy<T> {

    /// <summary>
    /// All calls are forwarded to this inner instance; the wrapper adds no caching of its own.
    /// </summary>
    private readonly LazyCF<T> m_Lazy;

    /// <summary>
    /// Constructor, takes a method to create the the Value
    /// </summary>
    /// <param name="func">The method to create the instance of the Lazy/create the value</param>
    public LazyCFWrapper(Func<T> func) {
      // The factory is not invoked here; it runs on the first read of Value.
      m_Lazy = new LazyCF<T>(func);
    }

    /// <summary>
    /// The value
    /// </summary>
    T ILazy<T>.Value { get { return m_Lazy.Value;
  } }

    /// <summary>
    /// True if the value is created
    /// </summary>
    bool ILazy<T>.IsValueCreated { get {
                                     return
                                       m_Lazy.IsValueCreated;
                                   } }
  }
}
