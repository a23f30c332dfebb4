/*
 * Declares a contract that maps ranges on a double axis to values of type T, keeps those ranges as
 * a list V of intervals U, and raises an event when they change.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    /// <summary>
    /// The new() constraint on V lets an implementation create an empty interval list itself.
    /// </summary>
    public interface IIntervalMapper<T, U, V> 
        where U : IInterval<T> 
        where V : IList<U>, new()
    {
        void AddInterval(double start, double end, T value);
        void ClearIntervals();
        U GetInterval(double intervalValue);
        bool GetValue(double intervalValue, out T value);
        V Intervals { get; set; }
        void RemoveInterval(double start, double end, T value);
        void SetInterval(double start, double end, T value);

        event EventHandler IntervalsChanged;
    }
}
