using System;

namespace Core.Api.Event {
  /// <summary>
  /// Generic variant of EventArgs.
  /// Used to pass message with revelant data to EventHandler.
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class EventArgs<T> : EventArgs {

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="message"></param>
    public EventArgs(T message) {
      // The message is stored as given; null is allowed for reference types.
      Message = message;
    }

    /// <summary>
    /// Message passed in constructor.
    /// </summary>
    public T Message { get; private set; }
  }
} 
