/*
 * Builds a shared BindingList of every BEDATATYPE value, each wrapped in a ComboHelper, when it is
 * first requested. Later calls get the same instance.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.PropertySheet;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
	internal class RecipeManager
	{
		static BindingList<ComboHelper<Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE>> s_DataTypes = null;
		public static BindingList<ComboHelper<Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE>> DataTypes
		{
			get { return GetDataTypeList(); }
		}

		private static BindingList<ComboHelper<Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE>> GetDataTypeList()
		{
			// The list is filled once in the order Enum.GetValues yields and then kept in the
			// static field. The same object is returned afterwards, so any change to it is seen by
			// all callers.
			if( s_DataTypes == null )
			{
				s_DataTypes = new BindingList<ComboHelper<Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE>>();
				foreach( var dataType in Enum.GetValues(typeof(Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE)))
					s_DataTypes.Add( new ComboHelper<Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE>((Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE)dataType));
			}

			return s_DataTypes;
		}
	}
}
