/*
 * Describes one tool entry. Name holds the path of the assembly file to load and Value holds the
 * full name of the type to create from it; ToString shows both.
 */
#region Using Directives

using System;
using System.Diagnostics;

#endregion

internal class ToolInfo : IDescriptor
{
    private string _fileName;
    private string _objectTypeName;

    public override string ToString()
    {
        return "ToolInfo FileName={0}, ObjectTypeName={1}".InvariantFormat(_fileName, _objectTypeName);
    }

    string IDescriptor.Name
    {
        [DebuggerStepThrough]
        get { return _fileName; }
        [DebuggerStepThrough]
        set { _fileName = value; }
    }

    string IDescriptor.Value
    {
        [DebuggerStepThrough]
        get { return _objectTypeName; }
        [DebuggerStepThrough]
        set { _objectTypeName = value; }
    }
}
