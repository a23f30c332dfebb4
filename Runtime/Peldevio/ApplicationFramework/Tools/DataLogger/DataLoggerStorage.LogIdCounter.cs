namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
  public partial class DataLoggerStorage
  {
    private sealed class LogIdCounter
    {
      private const int range = 1; // Id = 1 is alwyas reservered for PowerOff time for the DataLogger, so in other cases it is reservered 
      internal const int InitialValue = 0;
      private readonly object _lockObject;
      private long _value;
      private readonly int _maxValue;

      internal LogIdCounter(int maxValue)
      {
        _lockObject = new object();
        _maxValue = maxValue;
      }

      /// <summary>
      /// Gets the current value of the generator
      /// </summary>
      internal long Current
      {
        get
        {
          lock (_lockObject)
          {
            return _value;
          }
        }
      }

      /// <summary>
      /// Gets the next Id.
      /// Increments the current value to the next value. The value wraps to 1 when MaxNumberOfLogItems is exceeded
      /// </summary>
      /// <returns>The next id</returns>
      internal long Next()
      {
        lock (_lockObject)
        {
          _value++;
          if (_value > _maxValue)
            _value = 1;

          return _value;
        }
      }

      /// <summary>
      /// Sets current value.
      /// </summary>
      /// <param name="value"></param>
      internal void Reset(long value)
      {
        lock (_lockObject)
        {
          _value = value;
        }
      }

      /// <summary>
      /// Resets the generator to start again from value 1.
      /// </summary>
      internal void Reset()
      {
        lock (_lockObject)
        {
          _value = InitialValue;
        }
      }
    }
  }
}
