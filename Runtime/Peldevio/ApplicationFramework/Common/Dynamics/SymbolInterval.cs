/*
 * Interval whose value is a multi-symbol item, with value equality over start, end and value.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
	public class SymbolInterval : IntervalCF<IMultiSymbolItem>
	{
		#region CLR overrides (Equals, HashCode, ==, !=)

		public override bool Equals(object obj)
		{
			if (obj == null) return false;

			Type type = GetType();
			Type objType = obj.GetType();

			// The exact runtime types must match, so a subclass instance never equals a plain
			// SymbolInterval.
			if (type != objType) return false;

			var val = (SymbolInterval)obj;

			if (Start != val.Start) return false;
			if (End != val.End) return false;
			if (!Value.Equals(val.Value)) return false;

			return true;
		}

		public override int GetHashCode()
		{
			// Only Start and End feed the hash, so intervals that are equal under Equals always
			// hash alike whatever their values.
			return Start.GetHashCode() ^ End.GetHashCode();
		}
		#endregion
	}
}
