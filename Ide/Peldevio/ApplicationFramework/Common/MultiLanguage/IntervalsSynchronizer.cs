using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
    /// <summary>
    /// This class matches all IntervalsType's values to a collection of multilanguage texts. 
    /// </summary>
    public class IntervalsSynchronizer<IntervalType>: IntervalsSynchronizerCF<IntervalType> where IntervalType : DependencyObject, IInterval<String>
    {
        #region overriden methods

        /// <summary>
        /// Sets value on interval with index parameter
        /// </summary>
        /// <param name="texts"></param>
        /// <param name="index"></param>
        protected override void SetValueOnIntervals(IList<String> texts, int index)
        {
            // When Text is data-bound, the bound text wins and the language text is not written
            // into the interval.
            if (Intervals[index] != null)
            {
                var textProperty = Intervals[index].GetDependencyProperty("Text");
                if (BindingOperations.GetBindingExpression(Intervals[index], textProperty) != null)
                    return;

                // For unbound intervals the text is taken from the same index as the interval, so
                // texts must have at least as many entries as Intervals.
                Intervals[index].Value = texts[index];
            }
        }

        #endregion overriden methods
    }
}
