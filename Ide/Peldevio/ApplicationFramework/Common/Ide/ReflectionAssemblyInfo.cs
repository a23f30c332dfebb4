using System.Collections.Generic;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Common.Ide
{
	internal class ReflectionAssemblyInfo
	{
		public ReflectionAssemblyInfo(Assembly a)
		{
			FieldAssembly = a;
		}
		public Assembly FieldAssembly { get; set; }

		private Dictionary<string, ReflectionTypeInfo> typeCache;

		public Dictionary<string, ReflectionTypeInfo> TypeCache
		{
			get
			{
				if (typeCache==null)
				{
					typeCache=new Dictionary<string, ReflectionTypeInfo>();
				}
				return typeCache;
			}
		}
	}
}
