namespace Peldevio.ApplicationFramework.Tools.DebugLogger
{
   using Peldevio.ApplicationFramework.Common.Tools;
   using Peldevio.ApplicationFramework.Interfaces;
   using Peldevio.ApplicationFramework.Tools;

   using Core.Api.DI;
   using Peldevio.ApplicationFramework.Common;

    /// <summary>
    /// This is the DebugLoggerDesignTool which registers the debug logger action types.
    /// </summary>
    [PeldevioTool]
   public class DebugLoggerDesignTool : Peldevio.ApplicationFramework.Tools.ToolBaseIde
   {
      /// <summary>
      /// Constructor.
      /// </summary>
      public DebugLoggerDesignTool()
      {
         // Set before Init so the tool already has its display name when the framework starts it.
         this.Name = DebugLoggerDesignResources.M_DebugLoggerDesignToolName;
      }

      /// <summary>
      /// Insures this gets added as an Actionable in the Actionstream
      /// </summary>
      protected override void Init()
      {
         //Add the ActionTypes to be serialized in the ActionStream
         this.GetService<IActionService>().AddActionTypeFromTool(typeof(IDebugLoggerService));
         base.Init();
      }

    }

}
