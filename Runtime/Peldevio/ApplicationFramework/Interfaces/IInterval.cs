/*
 * Change-notifying range from Start to End, both doubles, that carries a T value.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
	public interface IInterval<T> : INotifyPropertyChanged
	{
		double End { get; set; }
		double Start { get; set; }
		T Value { get; set; }
	}
}
