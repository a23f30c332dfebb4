/*
 * Holds a mutable name and Type pair, exposed publicly and through IObjectType. Name is protected,
 * so outside callers reach it only through the interface.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.Tools.HardCoded
{
	public class ObjectType : IObjectType
	{
		private string mName;

		private Type mType;

		protected string Name
		{
			get
			{
				return mName;
			}
			set
			{
				mName = value;
			}
		}

		public Type Type
		{
			get
			{
				return mType;
			}
			set
			{
				mType = value;
			}
		}

		/// <summary>
		/// Neither argument is validated, so either may be null.
		/// </summary>
		public ObjectType(string name, Type type)
		{
			mName = name;
			mType = type;
		}

		string IObjectType.Name
		{
			get
			{
				return Name;
			}
			set
			{
				Name = value;
			}
		}

		Type IObjectType.Type
		{
			get
			{
				return Type;
			}
			set
			{
				Type = value;
			}
		}
	}
}
