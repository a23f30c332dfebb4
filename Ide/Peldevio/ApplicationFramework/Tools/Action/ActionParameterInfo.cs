/*
 * Describes one parameter of an action: its name, position, value, tag name and type, and raises
 * change notifications through the NotifyPropertyChanged base when these change. The type is held
 * twice, as a Type and as a string. Setting ParameterType rewrites the string to the
 * assembly-qualified name, while setting ParameterTypeString resolves the text back to a Type and
 * passes it through the ParameterType setter. A static alias table lets C# keyword names such as
 * "int" or "string[]" resolve to types and lets ParameterTypeAlias print them back.
 */
namespace Peldevio.ApplicationFramework.Tools.Action
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using Peldevio.ApplicationFramework.Common.Data;
	using Peldevio.ApplicationFramework.Interfaces;

	[Serializable]
	public class ActionParameterInfo : NotifyPropertyChanged, IActionParameterInfo, ICloneable
	{
		/// <summary>
		/// Maps C# keyword type names and their single-dimension array forms to types. It is used
		/// both to resolve ParameterTypeString input and to produce ParameterTypeAlias output, and
		/// is shared by all instances and filled once in the static constructor.
		/// </summary>
		private static readonly Dictionary<string, Type> m_TypeAliases;

		static ActionParameterInfo()
		{
			m_TypeAliases = new Dictionary<string, Type>()
			{
				{ "bool", typeof(bool) },
				{ "bool[]", typeof(bool[]) },
				{ "byte", typeof(byte) },
				{ "byte[]", typeof(byte[]) },
				{ "char", typeof(char) },
				{ "char[]", typeof(char[]) },
				{ "decimal", typeof(decimal) },
				{ "decimal[]", typeof(decimal[]) },
				{ "double", typeof(double) },
				{ "double[]", typeof(double[]) },
				{ "float", typeof(float) },
				{ "float[]", typeof(float[]) },
				{ "int", typeof(int) },
				{ "int[]", typeof(int[]) },
				{ "long", typeof(long) },
				{ "long[]", typeof(long[]) },
				{ "object", typeof(object) },
				{ "object[]", typeof(object[]) },
				{ "sbyte", typeof(sbyte) },
				{ "sbyte[]", typeof(sbyte[]) },
				{ "short", typeof(short) },
				{ "short[]", typeof(short[]) },
				{ "string", typeof(string) },
				{ "string[]", typeof(string[]) },
				{ "uint", typeof(uint) },
				{ "uint[]", typeof(uint[]) },
				{ "ulong", typeof(ulong) },
				{ "ulong[]", typeof(ulong[]) },
				{ "ushort", typeof(ushort) },
				{ "ushort[]", typeof(ushort[]) }
			};
		}

		private Type m_Type;
		private int? m_Position;
		private object m_Value;
		private string m_ParameterName;
		private string m_TagName;
		private string m_ParameterTypeString;

		public ActionParameterInfo()
		{
			this.m_TagName = string.Empty;
			this.m_ParameterName = string.Empty;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Type ParameterType
		{
			get
			{
				return this.m_Type;
			}

			set
			{
				this.m_Type = value;
				// There is no equality check here, so assigning the current type still fires the
				// event. A null type clears the string form and returns before the notification,
				// so no change is raised for it.
				if (this.m_Type == null)
				{
					this.m_ParameterTypeString = string.Empty;
					return;
				}
				else
				{
					this.m_ParameterTypeString = this.m_Type.AssemblyQualifiedName;
				}

				this.FirePropertyChanged("ParameterType");
			}
		}

		public int? Position
		{
			get
			{
				return this.m_Position;
			}

			set
			{
				if (this.m_Position == value)
				{
					return;
				}

				this.m_Position = value;
				this.FirePropertyChanged("Position");
			}
		}

		public object Value
		{
			get
			{
				return this.m_Value;
			}

			set
			{
				// Compares by reference, so a freshly boxed value such as a new boxed 5 counts as
				// a change even when it equals the current value.
				if (this.m_Value == value)
				{
					return;
				}

				this.m_Value = value;
				this.FirePropertyChanged("Value");
			}
		}

		public string ParameterName
		{
			get
			{
				return this.m_ParameterName;
			}

			set
			{
				if (this.m_ParameterName == value)
				{
					return;
				}

				this.m_ParameterName = value;
				this.FirePropertyChanged("ParameterName");
			}
		}

		public string ParameterTypeString
		{
			get
			{
				return this.m_ParameterTypeString;
			}

			set
			{
				// first, try to get a type with the full assembly name
				// this should work for all classes defined in a assembly that
				// is in the GAC or in the load folder of the runtime
				if (value == null)
				{
					return;
				}

				// Resolution tries these in order and stops at the first hit: Type.GetType on the
				// raw text, then the alias table, then a suffix match on the IScriptObject or
				// IScriptTag interface names, then the exact full names of VariantValue and Point,
				// and finally the text joined with the application assembly's full name when it
				// has no comma. For example, "int" fails Type.GetType and is found as System.Int32
				// in the aliases.
				var type = Type.GetType(value);
				if (type == null)
				{
					// maybe we are using an alias
					if (m_TypeAliases.ContainsKey(value))
					{
						type = m_TypeAliases[value];
					}
					else if (value.EndsWith(typeof(IScriptObject).Name))
					{
						// it's a ScriptObject
						type = typeof(IScriptObject);
					}
					else if (value.EndsWith(typeof(IScriptTag).Name))
					{
						// it's a ScriptTag
						type = typeof(IScriptTag);
					}
					else if (value == typeof(VariantValue).ToString())
					{
						// it's a VarinatValue
						type = typeof(VariantValue);
					}
					else if (value == typeof(Point).ToString())
					{
						// it's a Point
						type = typeof(Point);
					}
					else if (!value.Contains(",")) // if there is no comma in the type means this is being loaded in an old project file
					{
						type = Type.GetType($"{value},{IoC.ApplicationAssembly.FullName}");
					}
				}

				// Text that resolves to nothing leaves the type unchanged. A resolved type goes
				// through the ParameterType setter, which replaces the stored string with the
				// assembly-qualified name, so the getter does not echo the input text.
				if (type != null)
				{
					ParameterType = type;
				}
			}
		}

		public string ParameterTypeAlias
		{
			get
			{
				// Returns the keyword alias when the type is in the table, for example "int[]" for
				// typeof(int[]), and otherwise the short type name, for example "Point".
				if (!m_TypeAliases.ContainsValue(m_Type))
				{
					return m_Type.Name;
				}

				var alias = m_TypeAliases.FirstOrDefault(x => x.Value == m_Type);
				return alias.Key;
			}
		}

		public string TagName
		{
			get
			{
				return this.m_TagName;
			}

			set
			{
				if (this.m_TagName == value)
				{
					return;
				}

				this.m_TagName = value;
				this.FirePropertyChanged("TagName");
			}
		}

		protected virtual object Clone()
		{
			// ParameterTypeString is assigned after ParameterType, so a copied non-null type
			// string is run through its resolution logic again.
			return new ActionParameterInfo()
			{
				Value = this.Value,
				ParameterName = this.ParameterName,
				Position = this.Position,
				ParameterType = this.ParameterType,
				ParameterTypeString = this.ParameterTypeString,
				TagName = this.TagName
			};
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}
	}
}
