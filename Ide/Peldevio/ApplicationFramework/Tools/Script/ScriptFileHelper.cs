namespace Peldevio.ApplicationFramework.Tools.Script
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.IO;
  using System.Linq;
  using System.Resources;
  using System.Windows.Forms;

  using global::Core.Utilities.Assertion;
  using Peldevio.ApplicationFramework.Common.Utilities;
  using Peldevio.ApplicationFramework.Controls.Screen;
  using Peldevio.ApplicationFramework.Interfaces;

  /// <summary>
  /// Helper class for working with script files
  /// </summary>
  internal class ScriptFileHelper
  {
    /// <summary>
    /// Gets the script file name - "&lt;screen or component name&gt;.cs".
    /// </summary>
    /// <param name="target">The target.</param>
    /// <returns>The script file name.</returns>
    internal static string GetScriptFileName(object target)
    {
      return string.Concat(GetScriptFileBaseName(target), ".cs");
    }

    /// <summary>
    /// Gets the script file base name - "&lt;screen or component name&gt;"
    /// </summary>
    /// <param name="target">The target.</param>
    /// <returns>The script file base name</returns>
    internal static string GetScriptFileBaseName(object target)
    {
      // For a component, the name comes from its site, so a component with no site throws
      // NullReferenceException.
      if (target is IComponent component)
      {
        return component.Site.Name;
      }

      // Anything that is neither a component nor a Form or ScreenWindow fails the assertion and
      // then throws InvalidCastException on the cast.
      Assert.IsTrue(IsScreen(target), "GetScriptFileBaseName called with target that is not a screen or component");
      return ((IScreen)target).Name;
    }

    /// <summary>
    /// Counts the script lines without c-sharp header.
    /// </summary>
    /// <param name="target">The target.</param>
    /// <param name="projectDirectory">The project directory.</param>
    /// <returns>The count of lines.</returns>
    internal static int CountScriptLines(object target, string projectDirectory)
    {
      string scriptFileName = GetScriptFileName(target);
      string filePath = Path.Combine(projectDirectory, scriptFileName);

      // A missing script file counts as zero lines rather than as an error.
      if (File.Exists(filePath))
      {
        // Get all the script for the screen
        IEnumerable<string> lines = File.ReadLines(filePath);

        // Blank lines, lines starting with // and lines starting with using are skipped, but only
        // when the text starts at the first column; indented comments are counted, and so is a
        // line such as "usingX".
        return lines.Count(line => 
          string.IsNullOrWhiteSpace(line) == false && 
          line.StartsWith("//") == false && 
          line.StartsWith("using") == false
          ); 
      }

      return 0;
    }

    /// <summary>
    /// The base name of the tags (global controller) script file.
    /// </summary>
    internal const string TagsFileNameBase = StringConstants.Tags;

    /// <summary>
    /// Gets the script file name, relative to the project folder, that holds the target's script.
    /// </summary>
    internal static string GetScriptFileHeaderFileName(object target)
    {
      return GetScriptFileName(target);
    }

    /// <summary>
    /// Gets the full path of the target's script file in the project folder.
    /// </summary>
    internal static string GetScriptFileFullName(object target)
    {
      return Path.Combine(global::Core.Api.Service.ServiceContainerCF.GetService<IProjectManager>().Project.FolderPath, GetScriptFileName(target));
    }

    /// <summary>
    /// Determines whether the target is a designer owning a script (a screen).
    /// </summary>
    internal static bool IsDesigner(object target)
    {
      return IsScreen(target);
    }

    /// <summary>
    /// Determines whether specified target is screen.
    /// </summary>
    /// <param name="target">The target.</param>
    /// <returns><b>true</b> if specified target is screen; otherwise, <b>false</b>.</returns>
    internal static bool IsScreen(object target)
    {
      return target is Form || target is IScreenWindow;
    }
  }
}
