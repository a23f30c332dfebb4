/*
 * Narrows the base object picker editor to TrendViewer objects; unlike the history editor, it adds
 * no mode picker and leaves parameters untouched.
 */
using System;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    /// <summary>
    /// Action editor whose picker lists only TrendViewer objects, with no extra parameter.
    /// </summary>
    public class TrendViewerActionEditor: ObjectCollectionActionEditor
    {
        public TrendViewerActionEditor() : base()
        {
        }

        protected override Type ObjectType
        {
            get
            {
                // Read by the base constructor before this class's constructor runs, so it must
                // stay a constant like this one.
                return typeof(global::Peldevio.ApplicationFramework.Controls.Trend.TrendViewer);
            }
        }

        protected override string UnSelectedText
        {
            get
            {
                return TextsIde.SelectTrendText;
            }
        }
    }
}
