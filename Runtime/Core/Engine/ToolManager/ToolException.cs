/*
 * Exception for tool failures that records the failing tool's name alongside the usual message and
 * inner exception. Constructors that take a tool copy its Name through Init. A null tool, or the
 * constructor without one, leaves ToolName null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Core.Api.Tools;

namespace Core.Engine.ToolManager
{
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    [SuppressMessage("Microsoft.Design", "CA1058:TypesShouldNotExtendCertainBaseTypes")]
    public class ToolException : ApplicationException
    {
        private string _toolName;

        public ToolException(ITool tool)
        {
            Init(tool);
        }

        public ToolException(ITool tool, string message) : base(message)
        {
            Init(tool);
        }

        public ToolException(
            ITool tool,
            string message,
            Exception innerException) : base(message, innerException)
        {
            Init(tool);
        }

        public ToolException(string message, Exception innerException) : base(message, innerException) {}

        private void Init(ITool tool)
        {
            if (tool != null)
            {
                ToolName = tool.Name;
            }
        }

        public string ToolName
        {
            get { return _toolName; }
            // Because the setter is private, ToolName can only be set by Init during construction.
            private set { _toolName = value; }
        }
    }
}
