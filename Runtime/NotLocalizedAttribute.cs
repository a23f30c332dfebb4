using System;

/// <summary>
/// Marks a parameter whose value is not to be localized.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
internal sealed class NotLocalizedAttribute : Attribute
{
}
