using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

namespace Tests.IdeTools
{
    /// <summary>
    /// The IDE's tools list is read by 032's tool manager, which creates the tools in file order and
    /// does not sort them: every listed type must be in the built assembly it names, and every
    /// DependentUpon target must be listed before the tool. Read by metadata only (no WPF type loads).
    /// </summary>
    public class IdeModulesListTests
    {
        [Fact]
        public void EveryListedToolExistsAndComesAfterWhatItDependsUpon()
        {
            var binDir = AppDomain.CurrentDomain.BaseDirectory;
            var dir = new DirectoryInfo(binDir);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "IdeStart", "Modules.cfgtool")))
                dir = dir.Parent;
            Assert.NotNull(dir);
            var tools = XDocument.Load(Path.Combine(dir.FullName, "IdeStart", "Modules.cfgtool")).Descendants("Tool")
                .Select(t => new { File = t.Element("FileName").Value, Type = t.Element("ObjectTypeName").Value }).ToList();

            ResolveEventHandler resolve = (s, e) =>
            {
                var path = Path.Combine(binDir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(path) ? Assembly.ReflectionOnlyLoadFrom(path) : Assembly.ReflectionOnlyLoad(e.Name);
            };
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += resolve;
            try
            {
                var listed = new HashSet<string>();
                var problems = new List<string>();
                foreach (var tool in tools)
                {
                    var type = Assembly.ReflectionOnlyLoadFrom(Path.Combine(binDir, tool.File)).GetType(tool.Type, false);
                    if (type == null)
                    {
                        problems.Add("missing " + tool.Type);
                        continue;
                    }
                    var dependencies = type.GetCustomAttributesData()
                        .Where(a => a.AttributeType.FullName == "Core.Api.Tools.DependentUponAttribute")
                        .SelectMany(a => a.ConstructorArguments)
                        .SelectMany(arg => arg.Value as IEnumerable<CustomAttributeTypedArgument> ?? new[] { arg })
                        .Select(arg => ((Type)arg.Value).FullName);
                    problems.AddRange(dependencies.Where(d => !listed.Contains(d)).Select(d => tool.Type + " before " + d));
                    listed.Add(tool.Type);
                }
                Assert.Empty(problems);
            }
            finally
            {
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= resolve;
            }
        }
    }
}
