/*
 * Declares the script editor holder feature, always passing false first and forwarding the
 * caller's enabled state.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.Script.Editor.Features
{
   public class ScriptEditorHolderFeature : Feature
   {
      public ScriptEditorHolderFeature(bool isEnabled)
          : base(false, isEnabled)
      {

      }
   }
}
