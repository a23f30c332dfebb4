using System;
using System.Threading;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	public class ThreadPoolHelperCF
	{
		#region Static Methods

		/// <summary>
		/// ThreadPool'un QueueUserWorkItem metodunu sarmalar (generic).
		/// </summary>
		/// <typeparam name="T">Thread'ın alacağı parametrenin tipi.</typeparam>
		/// <param name="state">T tipinde thread'ın alacağı parametre.</param>
		/// <param name="callback">Thread'ın akışı.</param>
		/// <returns>Thread pool'a eklendiyse true, değilse false.</returns>
        public static bool QueueUserWorkItem<T>(T state, Action<T> callback)
        {
            T state_ = state;
            Action<T> callback_ = callback;

            return ThreadPool.QueueUserWorkItem(s => callback_((T)s), state_);
        }

		#endregion
	}
}
