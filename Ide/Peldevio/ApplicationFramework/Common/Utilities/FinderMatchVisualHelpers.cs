using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	/// <summary>
	/// Helper class that matches focused element.
	/// </summary>
	public class FinderMatchFocused : IFinderMatchVisualHelper
	{
		#region DoesMatch Method
		/// <summary>
		/// Returns true if the given element has its focus property set.
		/// </summary>
		/// <param name="item"></param>
		protected virtual bool DoesMatch(Visual item)
		{
			// Only FrameworkElement instances can match; other visuals are skipped.
			if ((item as FrameworkElement) != null &&
				(item as FrameworkElement).IsFocused)
			{
				return true;
			}
			return false;
		}
		#endregion DoesMatch Method

		#region Public Properties
		/// <summary>
		/// True indicates that processing should stop after the first match is found.
		/// </summary>
		protected virtual bool StopAfterFirst
		{
			get { return true; }
		}
		#endregion Public Properties

		#region IFinderMatchVisualHelper Members
		bool IFinderMatchVisualHelper.DoesMatch(Visual item)
		{
			return DoesMatch(item);
		}

		/// <summary>
		/// The setter ignores assignments so this matcher always stops after the first match.
		/// </summary>
		bool IFinderMatchVisualHelper.StopAfterFirst
		{
			get
			{
				return StopAfterFirst;
			}
			set
			{
				//intentionally empty.
			}
		}
		#endregion IFinderMatchVisualHelper Members
	}

	/// <summary>
	/// Helper class that matches panels that host the items of an items control.
	/// </summary>
	public class FinderMatchItemHost : IFinderMatchVisualHelper
	{
		protected virtual bool DoesMatch(Visual item)
		{
			// Matches only a panel whose IsItemsHost is set, which is the panel holding the
			// generated item containers.
			if ((item as Panel) != null &&
				(item as Panel).IsItemsHost)
			{
				return true;
			}
			return false;
		}

		protected virtual bool StopAfterFirst
		{
			get { return true; }
		}

		#region IFinderMatchVisualHelper Members

		bool IFinderMatchVisualHelper.DoesMatch(Visual item)
		{
			return DoesMatch(item);
		}

		bool IFinderMatchVisualHelper.StopAfterFirst
		{
			get
			{
				return StopAfterFirst;
			}
			set
			{
				//intentionally empty.
			}
		}
		#endregion IFinderMatchVisualHelper Members
	}

	/// <summary>
	/// Helper class that matches visual name.
	/// </summary>
	public class FinderMatchName : IFinderMatchVisualHelper
	{
		#region Private Fields
		private readonly string StringName = "";
		#endregion Private Fields

		#region Constructor
		/// <summary>
		/// A null name matches only elements whose Name is null; WPF normally reports an unnamed
		/// element as an empty string.
		/// </summary>
		public FinderMatchName(string name)
		{
			StringName = name;
		}
		#endregion Constructor

		#region DoesMatch Method
		protected virtual bool DoesMatch(Visual item)
		{
			// The comparison is ordinal and case-sensitive.
			if ((item as FrameworkElement) != null &&
				(item as FrameworkElement).Name == StringName)
			{
				return true;
			}
			return false;
		}
		#endregion DoesMatch Method

		#region Public Properties
		protected virtual bool StopAfterFirst
		{
			get { return true; }
		}
		#endregion Public Properties

		#region IFinderMatchVisualHelper Members

		bool IFinderMatchVisualHelper.DoesMatch(Visual item)
		{
			return DoesMatch(item);
		}

		bool IFinderMatchVisualHelper.StopAfterFirst
		{
			get
			{
				return StopAfterFirst;
			}
			set
			{
				//intentionally empty.
			}
		}
		#endregion IFinderMatchVisualHelper Members
	}

	/// <summary>
	/// Helper class that matches visuals of a given element type.
	/// </summary>
	public class FinderMatchType : IFinderMatchVisualHelper
	{
		#region Private Fields
		private readonly Type VisualType;
		/// <summary>
		/// Defaults to false when built through the single-argument constructor, so every instance
		/// of the type is matched.
		/// </summary>
		private bool DoStopAfterFirst;
		#endregion Private Fields

		#region Constructor
		public FinderMatchType(Type ty)
		{
			VisualType = ty;
		}

		public FinderMatchType(Type ty, bool stopAfterFirst)
		{
			VisualType = ty;
			DoStopAfterFirst = stopAfterFirst;
		}
		#endregion Constructor

		#region DoesMatch Method

		protected virtual bool DoesMatch(Visual item)
		{
			// Instances of derived types also match, because IsInstanceOfType accepts subclasses.
			return VisualType.IsInstanceOfType(item);
		}
		#endregion DoesMatch Method

		#region Public Properties
		protected virtual bool StopAfterFirst
		{
			get { return DoStopAfterFirst; }
			set { DoStopAfterFirst = value; }
		}
		#endregion Public Properties

		#region IFinderMatchVisualHelper Members
		bool IFinderMatchVisualHelper.DoesMatch(Visual item)
		{
			return DoesMatch(item);
		}

		bool IFinderMatchVisualHelper.StopAfterFirst
		{
			get
			{
				return StopAfterFirst;
			}
			set
			{
				StopAfterFirst = value;
			}
		}
		#endregion IFinderMatchVisualHelper Members
	}
}
