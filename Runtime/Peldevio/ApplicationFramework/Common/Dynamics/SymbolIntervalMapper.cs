/*
 * Interval mapper from numeric ranges to multi-symbol items, with a designer type converter and
 * structural equality over its intervals.
 */
using System;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
	[PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.SymbolIntervalMapperConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
	public class SymbolIntervalMapper : IntervalMapper<IMultiSymbolItem, SymbolInterval, SymbolIntervalList>
	{
		#region CLR overrides (Equals, HashCode, ==, !=)

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public override IMultiSymbolItem DefaultValue
		{
			// Reading DefaultValue always gives null. Assigning it instead adds a 0..0 interval
			// that carries the assigned item.
			get { return (IMultiSymbolItem) null; }
			set { AddInterval(0, 0, value); }
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;

			Type type = GetType();
			Type objType = obj.GetType();

			if (type != objType) return false;

			var val = (SymbolIntervalMapper)obj;

			// Check intervals
			if (Intervals.Count != val.Intervals.Count)
				return false;

			// Check default value
			if (DefaultValue != val.DefaultValue)
				return false;

			// Intervals are compared pairwise by index, so the same intervals in a different order
			// make the mappers unequal.
			for (var i = 0; i < Intervals.Count; i++)
			{
				if (!Intervals[i].Equals(val.Intervals[i]))
					return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			// The hash comes from the base class and is not derived from the intervals that Equals
			// compares.
			return base.GetHashCode();
		}
		#endregion
	}
}
