/*
 * Declares an empty sealed class with no members or behavior.
 */
namespace Peldevio.ApplicationFramework.Controls.Script
{
    using System.Diagnostics.CodeAnalysis;
    using Peldevio.ApplicationFramework.Interfaces;

    public sealed class MediaPlayerAdapter
    {
    }
}
