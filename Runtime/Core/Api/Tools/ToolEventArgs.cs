using System;
using Core.Utilities.Assertion;
using Core.Api.Tools;

namespace Core.Api.Tools {
  /// <summary>
  /// Eventargs for tools
  /// </summary>
  public class ToolEventArgs : EventArgs {
    private readonly ITool m_Tool;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="tool"></param>
    public ToolEventArgs(ITool tool) {
      // A null tool fails the assertion here instead of surfacing later as a null Tool.
      Assert.IsNotNull(tool, "The value cannot be null");
      m_Tool = tool;
    }

    /// <summary>
    /// Tool that the event is associated with
    /// </summary>
    public ITool Tool { get { return m_Tool; } }
  }
}
