using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Common.Collections
{
	/// <summary>
	/// This class should be used in place of the Control Framework .NET Queue object.
	/// For some reason, performance of the Queue suffers terribly on CE, seemingly
	/// because of locking issues.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class CircularBufferList<T> : ICloneable where T: class
	{
		private T[] _buffer;

		/// <summary>
		/// Constructor that accepts the buffer size. All elements in the buffer are
		/// initialized to the default value.
		/// </summary>
		/// <param name="bufferSize">Size of the buffer array.</param>
		public CircularBufferList(int bufferSize)
		{
			initialize(bufferSize);
		}

		// clone constructor
		private CircularBufferList(T[] existingBuffer, int current)
		{
			Capacity = existingBuffer.Length;
			_buffer = new T[Capacity];

			existingBuffer.CopyTo(_buffer, 0);
			Current = current;
		}

		/// <summary>
		/// Gets the number of elements in the circular buffer.
		/// </summary>
		public int Capacity {get; private set;}

		/// <summary>
		/// Gets the index of the element added last.
		/// </summary>
		public int Current { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the buffer is empty.
		/// </summary>
		public bool IsEmpty { get { return Current == -1; } }

		/// <summary>
		/// Stores the item after the current item in the array - if we're
		/// at the end, it wraps around and overwrites the first item in the array.
		/// </summary>
		public void Add(T item)
		{
			int previousPosition = Current;

			Current = previousPosition + 1;
			if (Current == Capacity)
				Current = 0;

			_buffer[Current] = item;
		}

		/// <summary>
		/// Return the item after the current item in the array - if we're
		/// at the end, returns the first item in the array. This is based on
		/// the assumption that the buffer is setup to contain the oldest data
		/// at the start and newest at the end.
		/// </summary>
		/// <returns>Oldest element (currently stored)</returns>
		public T GetOldest()
		{
			if (Current == -1)
				return _buffer[0];

			if (Current + 1 == Capacity)
				return _buffer[0];

			var entry = _buffer[Current + 1];

			return (entry != null) ? entry : _buffer[0] ;
		}

		/// <summary>
		/// This method assumes Sort is called when elements are added. By simply returning the current
		/// element in the circular buffer, it saves some performance over using robust logic.
		/// </summary>
		/// <returns>Newest element (currently stored)</returns>
		public T GetNewest()
		{
			if (Current == -1)
				return _buffer[0];

			return _buffer[Current];
		}

		/// <summary>
		/// This function does not rely on Sort being called.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public T Get(int index)
		{
			if ((index < 0) || (index >= Capacity))
				throw new ArgumentOutOfRangeException();

			return _buffer[index];
		}

		/// <summary>
		/// Should not get used when circular buffer is empty. Sequence begins at startIndex.
		/// </summary>
		/// <param name="startIndex"></param>
		/// <param name="numberOfSamples"></param>
		/// <returns></returns>
		public IEnumerable<T> GetRange(int startIndex, int numberOfSamples)
		{
			if ((startIndex + numberOfSamples) <= Capacity - 1)
			{
				return _buffer.Skip(startIndex).Take(numberOfSamples);
			}
			else
			{
				return _buffer.Skip(startIndex).Take(Capacity - startIndex).Concat(_buffer.Take(numberOfSamples - (Capacity - startIndex)));
			}
		}

		/// <summary>
		/// Changes the number of elements the buffer can hold.
		/// </summary>
		public void ChangeCapacity(int newCapacity)
		{
			if (newCapacity < 1)
				return;

			if (newCapacity == Capacity)
				return;

			Sort(); //have to sort or else index is out of sync with buffer and an item might retain a strong reference

			T[] newBuffer;
			if (newCapacity < Capacity)
			{
				newBuffer = _buffer.Take(newCapacity).ToArray();
				if(Current > newCapacity-1)
					Current = newCapacity-1;
			}
			else
			{
				newBuffer = new T[newCapacity];
				_buffer.CopyTo(newBuffer, 0);
			}

			_buffer = newBuffer;
			Capacity = newCapacity;
		}


		/// <summary>
		/// This function forces the entire list to be resorted and allows the GetOldest and GetNewest
		/// functions to return a simple lookup into the buffer, increasing the function's performance.
		/// </summary>
		public void Sort()
		{
			if ((IsEmpty) || (AlreadyIsSorted) || (IsStillHasEmptySpace))
			{
				return;
			}

			// the list is fully populated - do something
			List<T> compactedList = _buffer.Skip(Current + 1).Take(Capacity - Current -1).ToList();

			compactedList.AddRange(_buffer.Take(Current + 1).ToList());
			_buffer = compactedList.ToArray();
			Current = Capacity - 1;
		}

		private void initialize(int bufferSize)
		{
			Capacity = Math.Max(bufferSize, 1);
			_buffer = new T[Capacity];
			Current = -1;
		}

		/// <summary>
		/// We're empty until data is added to the buffer
		/// </summary>
		private bool IsStillHasEmptySpace
		{
			get { return _buffer[Current + 1] == null; }
		}

		private bool AlreadyIsSorted
		{
			get { return Current == Capacity - 1; }
		}

		/// <summary>
		/// The clone implements a deep clone on the member variables.
		/// </summary>
		/// <returns></returns>
		public virtual object Clone()
		{
			var clone = new CircularBufferList<T>(_buffer, Current);
			clone.Sort();
			return clone as object;
		}

		/// <summary>
		/// Clear all elements in the buffer, resetting to intial state.
		/// </summary>
		public void Clear()
		{
			initialize(_buffer.Length);
		}

		object ICloneable.Clone()
		{
			return Clone() as object;
		}
	}
}
