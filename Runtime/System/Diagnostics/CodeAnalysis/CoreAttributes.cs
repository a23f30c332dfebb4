/*
 * Declares attributes that only store constructor arguments in properties with private setters, so
 * each value is fixed at construction and none adds behavior. Their meaning comes from their
 * presence and stored values. CODE_ANALYSIS is defined so the SuppressMessage attributes below,
 * which are conditional on that symbol, stay in the compiled metadata.
 */
#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace System.Diagnostics.CodeAnalysis
{
    internal sealed class ValidatedNotNullAttribute : Attribute
    {
    }
}

[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
internal sealed class FlagAttribute : Attribute
{
    /// <summary>
    /// Applying the attribute without arguments marks it enabled.
    /// </summary>
    public FlagAttribute() : this(true)
    {
    }

    public FlagAttribute(bool enabled)
    {
        this.Enabled = enabled;
    }

    [UsedImplicitly]
    public bool Enabled { get; private set; }

    /// <summary>
    /// Equality compares only Enabled, so two FlagAttribute instances with the same flag are equal,
    /// and any other object, including null, is not.
    /// </summary>
    public override bool Equals(object obj)
    {
        var temp = obj as FlagAttribute;
        
        return temp != null && temp.Enabled == this.Enabled;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false, Inherited = true)]
internal sealed class LabelAttribute : Attribute
{
    private string label;

    public LabelAttribute(string label)
    {
        this.Label = label;
    }

    [UsedImplicitly]
    public string Label
    {
        get { return this.label; }
        private set { this.label = value; }
    }
}

[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
internal sealed class ParameterNoteAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
internal sealed class TagAttribute : Attribute
{
    private string tag;

    public TagAttribute()
    {
    }

    public TagAttribute(string tag)
    {
        this.Tag = tag;
    }

    [UsedImplicitly]
    public string Tag
    {
        get { return this.tag; }
        private set { this.tag = value; }
    }
}

/// <summary>
/// AllowMultiple lets one method carry several options, and the single-argument constructor leaves
/// Strict false.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
internal sealed class OptionAttribute : Attribute
{
    private string name;
    private bool strict;

    [SuppressMessage(
        "Microsoft.Naming",
        "CA1704:IdentifiersShouldBeSpelledCorrectly",
        MessageId = "fdt")]
    public OptionAttribute([NotLocalized] string name)
        : this(name, false)
    {
    }

    [SuppressMessage(
        "Microsoft.Naming", 
        "CA1704:IdentifiersShouldBeSpelledCorrectly", 
        MessageId = "fdt")]
    public OptionAttribute([NotLocalized] string name, bool strict)
    {
        this.Name = name;
        this.Strict = strict;
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "FDT")]
    public string Name
    {
        get { return this.name; }
        private set { this.name = value; }
    }
    
    public bool Strict
    {
        get { return this.strict; }
        private set { this.strict = value; }
    }
}

/// <summary>
/// Each instance holds a single type in a one-element array, so a class lists several types by
/// applying the attribute repeatedly, as AllowMultiple permits. The class marks itself with
/// typeof(Attribute).
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments")]
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
[TypeList(typeof(Attribute))]
internal sealed class TypeListAttribute : Attribute
{
    private Type[] types;

    public TypeListAttribute(Type type)
    {
        this.Types = new Type[] { type };
    }

    public Type[] Types
    {
        get { return this.types; }
        private set { this.types = value; }
    }
}

/// <summary>
/// Has no members, so only its presence on a parameter can be observed.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
internal sealed class ParameterFlagAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Method, Inherited = true)]
internal sealed class MethodMarkerAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Parameter)]
internal sealed class AliasAttribute : Attribute
{
    private string alias;

    /// <summary>
    /// Leaves Alias null.
    /// </summary>
    public AliasAttribute()
    {
    }

    [UsedImplicitly]
    public AliasAttribute([Alias]string alias)
    {
        this.Alias = alias;
    }

    [UsedImplicitly]
    public string Alias
    {
        get { return this.alias; }
        private set { this.alias = value; }
    }
}

/// <summary>
/// Like the other member-less markers here, it conveys information only by being present.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
internal sealed class ParameterTagAttribute : Attribute
{
}
