/*
 * Switches the screen editor between tools: it listens for toolbox selections, turns the chosen
 * item into a ScreenTool and makes that the single active tool. A ScreenTool subclass is created
 * by reflection, while a WPF or Windows Forms control type is wrapped in a ControlTool. When any
 * tool other than SelectTool or ZoomTool finishes, its elements are added to the designer view and
 * selected, the controller falls back to SelectTool, and ToolFinished is raised. Dispose detaches
 * the toolbox and tool handlers.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Core.Component.Api.Design;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Tools
{
   public class ScreenToolController : IScreenToolController, IDisposable
   {
      private static readonly ILog log = LogManager.GetLogger(typeof(ScreenToolController));

      /// <summary>
      /// Held as ScreenTool because the controller subscribes to the tool's ToolFinished and must
      /// unsubscribe before replacing it.
      /// </summary>
      private ScreenTool activeTool;
      private readonly IPeldevioDesignerHost designerHost;
      private IToolboxService onlyToolboxService;
      /// <summary>
      /// True only while the setter clears the toolbox selection, so that any selection event
      /// raised by that call does not activate another tool.
      /// </summary>
      private bool ignoreToolboxSelection;

      /// <summary>
      /// Both services are optional; without the toolbox event service no toolbox selection ever
      /// reaches this controller.
      /// </summary>
      public ScreenToolController( IPeldevioDesignerHost designerHost )
      {
         this.designerHost = designerHost;

         var screenToolbox = (IToolboxEventService) designerHost.GetService(typeof( IToolboxEventService ));
         this.onlyToolboxService = (IToolboxService) designerHost.GetService(typeof(IToolboxService));

         if( screenToolbox != null )
         {
            screenToolbox.ToolboxItemSelected += OnToolboxItemSelected;
         }
      }

      /// <summary>
      /// Reaches callers only through the explicit IScreenToolController event below, and carries
      /// the tool that finished rather than the SelectTool that replaces it.
      /// </summary>
      protected virtual event EventHandler<ObjectEventArgs<IScreenTool>> ToolFinished;

      protected virtual void FireToolFinished( IScreenTool tool )
      {
         if( ToolFinished != null )
            ToolFinished( this, new ObjectEventArgs<IScreenTool>( tool ) );
      }

      private IScreenRootDesigner RootDesigner
      {
         get { return (IScreenRootDesigner) designerHost.RootDesigner; }
      }

      private IScreenDesignerView View
      {
         get { return RootDesigner.DefaultView; }
      }

      private IScreenEditor ScreenEditor
      {
         get { return View.ScreenEditor; }
      }

      protected virtual IScreenTool ActiveTool
      {
         get { return activeTool; }
         set
         {
            // Null and re-assigning the current tool are ignored, so the current tool is neither
            // deactivated nor subscribed to twice.
            if( ReferenceEquals( activeTool, value ) || value == null )
               return;

            // The old tool is unhooked before deactivation, so nothing it raises afterwards
            // reaches ActiveToolOnToolFinished.
            if( activeTool != null )
            {
               activeTool.ToolFinished -= ActiveToolOnToolFinished;
               activeTool.Deactivate();
            }
            // Any IScreenTool that is not a ScreenTool makes this cast throw InvalidCastException.
            activeTool = (ScreenTool) value;

            activeTool.ToolFinished += ActiveToolOnToolFinished;

            activeTool.Activate();

            // An exact type match, so a subclass of SelectTool does not clear the toolbox
            // selection.
            if (activeTool.GetType() == typeof(SelectTool))
            {
               ignoreToolboxSelection = true;

               if (onlyToolboxService != null)
                  onlyToolboxService.SetSelectedToolboxItem(null);
            }
            ignoreToolboxSelection = false;
         }
      }

      private void ActiveToolOnToolFinished( object sender, EventArgs e )
      {
         // Finishing SelectTool or ZoomTool adds nothing and raises no event; ZoomTool's result
         // stays in its Region.
         if (ActiveTool is SelectTool)
            return;

         if (ActiveTool is ZoomTool)
            return;

         // AddNewElements reads the finished tool's elements and then switches to SelectTool, so
         // the event below is raised after that switch.
         AddNewElements();
         FireToolFinished( sender as IScreenTool );
      }

      protected virtual void ActivateTool( IScreenTool tool )
      {
         ActivateTool( tool, true );
      }

      protected virtual void ActivateTool( IScreenTool tool, bool clearSelection )
      {
         ActiveTool = tool;

         // The cursor of the newly active tool is shown on the editor adorner.
         ScreenEditor.EditorAdorner.AllowDrop = true;
         ScreenEditor.EditorAdorner.Cursor = tool.Cursor;

         if( clearSelection )
            RootDesigner.ClearSelection();
      }

      protected virtual void ActivateTool( Type toolType )
      {
         ActivateTool( toolType, true );
      }

      protected virtual void ActivateTool( Type toolType, bool clearSelection )
      {
         try
         {
            // The type needs a public constructor taking the designer host, because the host is
            // passed as the only constructor argument.
            var tool = (ScreenTool) Activator.CreateInstance( toolType, designerHost );
            ActivateTool( tool, clearSelection );
         }
         catch( MissingMethodException e )
         {
            // Only a missing constructor is caught; the active tool stays unchanged, and other
            // exceptions propagate.
            log.Error( "Failed to create screen tool.", e );
         }
      }

      private void AddNewElements()
      {
         var elements = ActiveTool.Elements;

         var elementsEvent = View.AddElements( elements );

         // Selection happens only when the view returned at least one added element.
         if( elementsEvent.Count > 0 )
            RootDesigner.Select( elementsEvent, SelectionTypes.MouseDown );

         // Passing false keeps the elements just selected above instead of clearing them.
         ActivateTool( typeof( SelectTool ), false );
      }

      private void OnToolboxItemSelected( object sender, ToolboxItemSelectedEventArgs e )
      {
         ActivateTool(e.ToolboxItem);
      }

      protected virtual void ActivateTool( ToolboxItem toolboxItem )
      {
         if( ignoreToolboxSelection )
            return;

         var toolType = designerHost.GetType( toolboxItem.TypeName );

         // A ScreenTool subclass becomes the tool itself, and a control type is drawn through
         // ControlTool; any other type is ignored.
         if (toolType.IsSubclassOf(typeof(ScreenTool)))
         {
            ActivateTool(toolType);
         }
         else if (toolType.IsSubclassOf(typeof(System.Windows.Controls.Control)) || toolType.IsSubclassOf(typeof(System.Windows.FrameworkElement)) || toolType.IsSubclassOf(typeof(System.Windows.Forms.Control)))
         {
            var toolClass = new ControlTool( designerHost, toolboxItem );
            ActivateTool(toolClass);
         }
      }

      /// <summary>
      /// Removes the subscriptions made in the constructor and the setter, so neither the toolbox
      /// nor the active tool keeps calling this controller.
      /// </summary>
      protected virtual void Dispose( bool disposing )
      {
         if( disposing )
         {
            var screenToolbox = (IToolboxEventService) designerHost.GetService(typeof( IToolboxEventService ));

            if( screenToolbox != null )
            {
               screenToolbox.ToolboxItemSelected -= OnToolboxItemSelected;
            }

            onlyToolboxService = null;

            if( activeTool != null )
            {
               activeTool.ToolFinished -= ActiveToolOnToolFinished;
            }
         }
      }

      public void Dispose()
      {
         Dispose(true);
      }

      /// <summary>
      /// The explicit members forward to the protected virtual ones, so a subclass override also
      /// applies to calls made through the interface.
      /// </summary>
      event EventHandler<ObjectEventArgs<IScreenTool>> IScreenToolController.ToolFinished
      {
         add { ToolFinished += value; }
         remove { ToolFinished -= value; }
      }

      IScreenTool IScreenToolController.ActiveTool
      {
         get { return ActiveTool; }
         set { ActiveTool = value; }
      }

      void IScreenToolController.ActivateTool(IScreenTool tool)
      {
         ActivateTool(tool);
      }

      void IScreenToolController.ActivateTool(IScreenTool tool, bool clearSelection)
      {
         ActivateTool(tool, clearSelection);
      }

      void IScreenToolController.ActivateTool(Type toolType)
      {
         ActivateTool(toolType);
      }

      void IScreenToolController.ActivateTool(Type toolType, bool clearSelection)
      {
         ActivateTool(toolType, clearSelection);
      }

      void IScreenToolController.ActivateTool(ToolboxItem toolboxItem)
      {
         ActivateTool(toolboxItem);
      }
    }
}
