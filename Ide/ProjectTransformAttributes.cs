/*
 * Holds a filter set for a project transform, either file patterns or target types, plus a
 * ToggleState that says whether filtering applies. A non-empty list marks the attribute Filtered,
 * and HasFilters reports whether any entries were given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Utilities.Assertion;

internal class StringSetAttribute : Attribute
{
    private ToggleState _xmlProjectFileType;
    private readonly IList<string> _filePatterns;

    public ToggleState XmlProjectFileType
    {
        get { return _xmlProjectFileType; }
        private set { _xmlProjectFileType = value; }
    }

    /// <summary>
    /// Calling this() with no arguments binds to the params overload with an empty array, so the
    /// list exists but stays empty and HasFilters is false. The assertion accepts only
    /// ToggleState.Unknown.
    /// </summary>
    public StringSetAttribute(ToggleState xmlProjectFileType)
        : this()
    {
        Assert.IsTrue(xmlProjectFileType == ToggleState.Unknown, "{0} is an invalid value. Use an overload specifying file patterns to apply for none to negate the filter.".CurrentCultureFormat(xmlProjectFileType));
        XmlProjectFileType = xmlProjectFileType;
    }

    public StringSetAttribute(params string[] filePatterns)
    {
        _filePatterns = new List<string>();
        _filePatterns.AddRange(filePatterns);
        // An empty pattern list leaves XmlProjectFileType at its default rather than Filtered.
        if (filePatterns.Any())
        {
            XmlProjectFileType = ToggleState.Filtered;
        }
    }

    public IEnumerable<string> FilePatterns
    {
        get { return _filePatterns; }
    }

    public bool HasFilters
    {
        get { return _filePatterns.Any(); }
    }

}

internal class TypeSetAttribute : Attribute
{
    private readonly IList<Type> _projectTransformTargets;

    /// <summary>
    /// As in StringSetAttribute, this() first creates an empty target list, so ApplicableTargets is
    /// never null.
    /// </summary>
    public TypeSetAttribute(ToggleState xmlProjectFileType)
        : this()
    {
        Assert.IsTrue(xmlProjectFileType == ToggleState.Unknown, "{0} is an invalid value. Use an overload specifying file patterns to apply for none to negate the filter.".CurrentCultureFormat(xmlProjectFileType));
        XmlProjectFileType = xmlProjectFileType;
    }

    public TypeSetAttribute(params Type[] projectTransformTargets)
    {
        _projectTransformTargets = new List<Type>();
        _projectTransformTargets.AddRange(projectTransformTargets);

        // For example, passing one type gives Filtered and HasFilters true, while passing no types
        // leaves the state at its default.
        if (projectTransformTargets.Any())
        {
            XmlProjectFileType = ToggleState.Filtered;
        }
    }

    public IEnumerable<Type> ApplicableTargets
    {
        get { return _projectTransformTargets; }
    }

    public bool HasFilters
    {
        get { return _projectTransformTargets.Any(); }
    }

    private ToggleState _xmlProjectFileType;

    public ToggleState XmlProjectFileType
    {
        get { return _xmlProjectFileType; }
        private set { _xmlProjectFileType = value; }
    }
}
