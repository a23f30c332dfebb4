/*
 * A text library group feature whose first base argument is fixed to false and whose enabled state
 * comes from the caller.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.MessageLibrary.Features
{
    public class TextLibraryGroupPublicPrivateFeature : Feature
    {
        #region Constructors

        public TextLibraryGroupPublicPrivateFeature(bool isEnabled)
            : base(false, isEnabled)
        {
        }

        #endregion
    }
}
