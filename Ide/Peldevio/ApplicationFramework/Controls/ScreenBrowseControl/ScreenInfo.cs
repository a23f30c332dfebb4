using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.ScreenBrowseControl
{
    /// <summary>
    /// One screen of the project as a <see cref="ScreenBrowserComboBox"/> lists it.
    /// </summary>
    public class ScreenInfo
    {
        public ScreenInfo(IScreenDesignerProjectItem projectItem)
        {
            ProjectItem = projectItem;
        }

        /// <summary>
        /// The screen's project item; null for <see cref="ScreenInfoNullObject"/>.
        /// </summary>
        public IScreenDesignerProjectItem ProjectItem { get; }

        public virtual string Name => ProjectItem.Name;

        public virtual string DisplayName => ProjectItem.DisplayName;

        /// <summary>
        /// One result for each element of type <typeparamref name="TElement"/> on the screen, made by
        /// <paramref name="createResult"/>, in the order the screen's designer holds them.
        /// </summary>
        public virtual IEnumerable<TResult> GetElementNamesOnScreen<TElement, TResult>(Func<TElement, TResult> createResult)
        {
            IContainer container = ProjectItem.DesignerHost?.Container;
            if (container == null)
            {
                return Enumerable.Empty<TResult>();
            }

            return container.Components.OfType<TElement>().Select(createResult).ToList();
        }

        public override string ToString() => DisplayName;

        /// <summary>
        /// The screen's root component, once its designer is loaded; else null.
        /// </summary>
        public virtual Peldevio.ApplicationFramework.Controls.Screen.Alias.IScreenRootComponent ScreenRootComponent
            => (ProjectItem?.DesignerHost as System.ComponentModel.Design.IDesignerHost)?.RootComponent as Peldevio.ApplicationFramework.Controls.Screen.Alias.IScreenRootComponent;
    }
}
