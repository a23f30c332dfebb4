using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.ScreenBrowseControl
{
    /// <summary>
    /// The "no screen" entry of a <see cref="ScreenBrowserComboBox"/>: an empty name and no elements.
    /// </summary>
    public class ScreenInfoNullObject : ScreenInfo
    {
        public ScreenInfoNullObject()
            : base(null)
        {
        }

        public override string Name => string.Empty;

        public override string DisplayName => TextsIde.None;

        public override IEnumerable<TResult> GetElementNamesOnScreen<TElement, TResult>(Func<TElement, TResult> createResult)
        {
            return Enumerable.Empty<TResult>();
        }
    }
}
