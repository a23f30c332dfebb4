/*
 * Declares the screen script editor holder feature, always passing false first and forwarding the
 * caller's enabled state.
 */
using Peldevio.ApplicationFramework.Common.Features;


namespace Peldevio.ApplicationFramework.Tools.Script.Editor.Features
{
   public class ScreenScriptEditorHolderFeature : Feature
   {
      public ScreenScriptEditorHolderFeature(bool isEnabled)
          : base(false, isEnabled)
      {

      }
   }
}
