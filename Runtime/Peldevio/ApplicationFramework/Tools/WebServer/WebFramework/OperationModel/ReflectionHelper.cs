/*
 * Builds an object by reflection from a loose bag of arguments: null arguments are dropped, and
 * the public constructor with the most parameters that the remaining argument types can fill is
 * chosen. Each constructor parameter then receives the first argument assignable to it. If no
 * constructor fits, an ArgumentException is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel
{
	/// <summary>
	/// Provides generic helpers for reflection-based command creation
	/// </summary>
	public class ReflectionHelper
	{
		public static object CreateInstanceWithOptionalParameters(Type handlerType, params object[] parameters)
		{
			ConstructorInfo constructor;
			constructor = GetBestMatchingConstructor(handlerType,
			                                         parameters.Where(p => p != null)
			                                         	.Select(p => p.GetType())
			                                         	.ToArray());
			IList<object> nonNullParameters = new List<object>(constructor.GetParameters().Length);

			foreach (ParameterInfo argInfo in constructor.GetParameters())
			    {
				    ParameterInfo info = argInfo;
				    // Arguments match by type, not position, and one argument may fill several
				    // parameters; for (null, "a", 5), a (string, int) constructor gets "a" then 5.
				    nonNullParameters.Add(parameters.First(param => param != null && info.ParameterType.IsAssignableFrom(param.GetType())));
			    }

			return constructor.Invoke(nonNullParameters.ToArray());
		}

		private static ConstructorInfo GetBestMatchingConstructor(Type type, Type[] arguments)
		{
			// Descending parameter count lets the largest fillable constructor win; a
			// parameterless one always qualifies as the fallback.
			ConstructorInfo constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault(
				c =>
				{
					ParameterInfo[] constructorParameters = c.GetParameters();
					if (constructorParameters.Length > arguments.Length)
					{
						return false;
					}

					foreach (ParameterInfo parameter in constructorParameters)
					{
						Type instanceOfParameterType = parameter.ParameterType;
						if (!arguments.Any(instanceOfParameterType.IsAssignableFrom))
						{
							return false;
						}
					}

					return true;
				});

			if (constructor == null)
			{
				throw new ArgumentException("No matching constructor found for type: " + type);
			}

			return constructor;
		}
	}
}
