/*
 * Describes tag binding sources and hands out cached instances keyed by full name. The base
 * constructor removes every '$' from a name that starts with one, then sets Name and DisplayName
 * to the result and FullName to @\ plus it. Equality compares Name without regard to case. Create
 * returns the cached instance for a full name unless ClearCache was called, in which case the next
 * Create empties the cache before adding a new entry. CreateFromFullName drops the first
 * dot-separated segment to get the tag name, then overwrites FullName and DisplayName on the
 * returned instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Utilities.Assertion;
using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Controls.OpcClient.Bindings
{
	public abstract class TagBindingSourceDescriptionBase : BindingSourceDescription
	{
		protected TagBindingSourceDescriptionBase(string name)
		{
			Assert.IsNotNull(name, "name != null");
			if (name.StartsWith("$"))
			{
				// Replace removes every '$', not only the leading one, so "$Motor$1" becomes
				// "Motor1".
				name = name.Replace("$", string.Empty);
			}
			base.Name = name;
			base.DisplayName = base.Name;
			base.FullName = ComposeFullName(base.Name);
		}

		protected static string ComposeFullName(string name)
		{
			return "@\\" + name;
		}

		public override bool Equals(object obj)
		{
			// Only DataItemBindingSourceDescription instances can compare equal, so any other
			// subclass never equals anything here.
			DataItemBindingSourceDescription dataItemBindingSourceDescription = obj as DataItemBindingSourceDescription;
			if (dataItemBindingSourceDescription == null)
			{
				return false;
			}
			return string.Compare(base.Name, dataItemBindingSourceDescription.Name, true) == 0;
		}

		public override int GetHashCode()
		{
			if (base.Name == null)
			{
				return 0;
			}
			return base.Name.GetHashCode();
		}
	}

	public class DataItemBindingSourceDescription : TagBindingSourceDescriptionBase
	{
		private static readonly Dictionary<string, DataItemBindingSourceDescription> m_Descriptions;

		/// <summary>
		/// ClearCache sets this flag. The cache is not emptied at once but on the next Create call.
		/// </summary>
		private static bool m_ManualCacheClear;

		static DataItemBindingSourceDescription()
		{
			m_Descriptions = new Dictionary<string, DataItemBindingSourceDescription>();
		}

		private DataItemBindingSourceDescription(string name) : base(name)
		{
			base.SupportsExpressions = true;
		}

		private static bool ManualCacheClear
		{
			get
			{
				return m_ManualCacheClear;
			}
			set
			{
				m_ManualCacheClear = value;
			}
		}

		public override bool Equals(object obj)
		{
			DataItemBindingSourceDescription dataItemBindingSourceDescription = obj as DataItemBindingSourceDescription;
			if (dataItemBindingSourceDescription == null)
			{
				return false;
			}
			return string.Compare(base.Name, dataItemBindingSourceDescription.Name, true) == 0;
		}

		public override int GetHashCode()
		{
			if (base.Name == null)
			{
				return 0;
			}
			return base.Name.GetHashCode();
		}

		public static void ClearCache()
		{
			ManualCacheClear = true;
		}

		public static DataItemBindingSourceDescription Create(string name, string fullName = null)
		{
			if (string.IsNullOrEmpty(fullName))
			{
				// The default key uses the raw name before the constructor strips '$'. For
				// example, Create("$Tank") is cached under @\$Tank while its FullName becomes
				// @\Tank.
				fullName = TagBindingSourceDescriptionBase.ComposeFullName(name);
			}

			if (ManualCacheClear)
			{
				ManualCacheClear = false;
				// After a clear, the lookup is skipped and a fresh instance is always added to the
				// now-empty cache.
				m_Descriptions.Clear();
			}
			else if (m_Descriptions.ContainsKey(fullName))
			{
				// The cached instance is shared, so changes that callers make to it, as
				// CreateFromFullName does, are seen by every holder.
				return m_Descriptions[fullName];
			}

			DataItemBindingSourceDescription dataItemBindingSourceDescription = new DataItemBindingSourceDescription(name);
			m_Descriptions.Add(fullName, dataItemBindingSourceDescription);
			return dataItemBindingSourceDescription;
		}

		public static DataItemBindingSourceDescription CreateFromFullName(string fullName)
		{
			Assert.IsNotNullOrEmpty(fullName, "Full name");
			string[] source = fullName.Split(new char[]
			{
				'.'
			});
			Assert.IsTrue(source.Length > 1, "The fullname of the tag should consist of CITECT_DATA_SOURCE's name and tag's name: {0}".InvariantFormat(fullName));
			// For example, "Source.Area.Tank1" yields the name "Area.Tank1", and the whole dotted
			// string is the cache key.
			string[] values = (from c in source.Skip(1)
			select c).ToArray<string>();
			string name = string.Join(".", values);
			DataItemBindingSourceDescription dataItemBindingSourceDescription = DataItemBindingSourceDescription.Create(name, fullName);
			// This replaces the @\ form set by the constructor with the dotted full name.
			dataItemBindingSourceDescription.FullName = fullName;
			dataItemBindingSourceDescription.DisplayName = name;
			return dataItemBindingSourceDescription;
		}
	}
}
