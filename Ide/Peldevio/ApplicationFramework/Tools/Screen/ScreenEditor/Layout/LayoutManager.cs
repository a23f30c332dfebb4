/*
 * Carries out align and make-same-size commands on the designer selection. The primary selection
 * is the source and the selected components are the targets; each is wrapped in a layout adapter
 * from LayoutObjectAdapterFactory, and objects without one are dropped. The selection and undo
 * services are fetched from the host on every property read, so results follow the current
 * selection. Each explicit ILayoutManager member forwards to a protected virtual twin that
 * subclasses can override. DoAlignCommand registers an undo unit first, then copies the source's
 * edge, centre or size onto each target.
 */
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Controls.Undo;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout
{
    /// <summary>
    /// Provides the service for layout.
    /// </summary>
    internal class LayoutManager : ILayoutManager
    {
        /// <summary>
        /// Null when the host offers no undo service; DoAlignCommand then applies the changes
        /// without recording an undo unit.
        /// </summary>
        private IUndoService UndoService
        {
            get
            {
                return Host.GetService(typeof(IUndoService)) as IUndoService;
            }
        }

        #region Working with SelectionService

        protected Core.Component.Api.Design.IPeldevioDesignerHost Host;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="host">Current designer host.</param>
        public LayoutManager(Core.Component.Api.Design.IPeldevioDesignerHost host)
        {
            Host = host;
        }

        /// <summary>
        /// An object that corresponds to the source for layout.
        /// </summary>
        protected ILayoutObjectAdapter SourceLayoutObjectAdapter
        {
            get
            {
                // Null when there is no selection service, no primary selection, or no adapter for
                // the selected object.
                object selectedObject = GetSelectedObject();
                if (selectedObject == null)
                {
                    return null;
                }
                return GetLayoutObjectAdapter(selectedObject);
            }
        }

        private object GetSelectedObject()
        {
            ISelectionService selserv = Host.GetService(typeof(ISelectionService)) as ISelectionService;
            if (selserv == null)
            {
                return null;
            }
            return selserv.PrimarySelection;
        }

        /// <summary>
        /// A collection of layout objects to be laid out.
        /// </summary>
        protected List<ILayoutObjectAdapter> TargetLayoutObjectAdapters
        {
            get
            {
                // Items with no adapter are skipped, so the count can be lower than the number of
                // selected components.
                var coll = GetSelectedCollection();
                return GetLayoutObjectAdapters(coll);
            }
        }

        /// <summary>
        /// A collection of FrameworkElement to be laid out.
        /// </summary>
        protected List<FrameworkElement> TargetFrameworkElements
        {
            get
            {
                // Only FrameworkElement items are kept; this list feeds the undo units and can
                // differ from the adapter list, which takes any object the factory supports.
                List<FrameworkElement> list = new List<FrameworkElement>();
                foreach (object obj in GetSelectedCollection())
                {
                    FrameworkElement fe = obj as FrameworkElement;
                    if (fe != null)
                    {
                        list.Add(fe);
                    }
                }
                return list;
            }
        }

        private ICollection GetSelectedCollection()
        {
            ISelectionService selserv = Host.GetService(typeof(ISelectionService)) as ISelectionService;
            if (selserv == null)
            {
                return null;
            }
            return selserv.GetSelectedComponents();
        }
        #endregion

        bool ILayoutManager.IsLayoutCommandEnabled(LayoutCommands command)
        {
            return IsLayoutCommandEnabled(command);
        }

        protected virtual bool IsLayoutCommandEnabled(LayoutCommands command)
        {
            // Every command is judged the same way: it needs a source adapter and at least two
            // selected objects with adapters, and each check queries the selection again.
            if (SourceLayoutObjectAdapter == null)
            {
                return false;
            }
            if (TargetLayoutObjectAdapters == null)
            {
                return false;
            }
            if (TargetLayoutObjectAdapters.Count < 2)
            {
                return false;
            }
            return true;
        }

        void ILayoutManager.DoAlignCommand(LayoutCommands command)
        {
            DoAlignCommand(command);
        }

        protected virtual void DoAlignCommand(LayoutCommands command)
        {
            // Read once, so the host is asked for the undo service a single time per command.
            IUndoService undoServ = this.UndoService;
            if (undoServ != null)
            {
                IUndoUnit unit;
                // Relies on the enum order: the Align values come first, then the MakeSame values
                // up to MakeSameSize. Commands past MakeSameSize register a null unit.
                if (command <= LayoutCommands.AlignBottom)
                {
                    // The undo name is the localized prefix followed by the enum name, such as
                    // AlignLeft.
                    unit = new UndoMove(TextsIde.LayoutManager_Undo + command.ToString(), TargetFrameworkElements, Host);
                }
                else if (command <= LayoutCommands.MakeSameSize)
                {
                    // Resize units are anchored at the top-left corner whatever the command.
                    unit = new UndoResize(TextsIde.LayoutManager_Undo + command.ToString(), TargetFrameworkElements, Corner.TopLeft, Host);
                }
                else
                {
                    unit = null;
                }
                // Registration happens before the loop below changes any target, and for commands
                // past MakeSameSize the null unit is passed on as is.
                undoServ.RegisterUndoUnit(unit);
            }

            // The target list is built once for the loop, but SourceLayoutObjectAdapter is fetched
            // again on every read inside it. A target that is also the source is given its own
            // value back.
            foreach (ILayoutObjectAdapter target in TargetLayoutObjectAdapters)
            {
                switch (command)
                {
                    case LayoutCommands.AlignLeft:
                        target.Left = SourceLayoutObjectAdapter.Left;
                        break;

                    case LayoutCommands.AligntHorizontalCenter:
                        target.HorizontalCenter = SourceLayoutObjectAdapter.HorizontalCenter;
                        break;

                    case LayoutCommands.AlignRight:
                        target.Right = SourceLayoutObjectAdapter.Right;
                        break;

                    case LayoutCommands.AlignTop:
                        target.Top = SourceLayoutObjectAdapter.Top;
                        break;

                    case LayoutCommands.AlignVerticalCenter:
                        target.VerticalCenter = SourceLayoutObjectAdapter.VerticalCenter;
                        break;

                    case LayoutCommands.AlignBottom:
                        target.Bottom = SourceLayoutObjectAdapter.Bottom;
                        break;

                    case LayoutCommands.MakeSameWidth:
                        target.BoundingWidth = SourceLayoutObjectAdapter.BoundingWidth;
                        break;

                    case LayoutCommands.MakeSameHeight:
                        target.BoundingHeight = SourceLayoutObjectAdapter.BoundingHeight;
                        break;

                    // Height is set before width; a command with no case here leaves the targets
                    // unchanged.
                    case LayoutCommands.MakeSameSize:
                        target.BoundingHeight = SourceLayoutObjectAdapter.BoundingHeight;
                        target.BoundingWidth = SourceLayoutObjectAdapter.BoundingWidth;
                        break;
                }
            }
        }

        List<ILayoutObjectAdapter> ILayoutManager.GetLayoutObjectAdapters(ICollection itemColl)
        {
            return GetLayoutObjectAdapters(itemColl);
        }

        protected virtual List<ILayoutObjectAdapter> GetLayoutObjectAdapters(ICollection itemColl)
        {
            var result = new List<ILayoutObjectAdapter>();

            // Order follows the collection's enumeration, and duplicate items give duplicate
            // adapters.
            foreach (var item in itemColl)
            {
                var laObj = GetLayoutObjectAdapter(item);
                if (laObj != null)
                {
                    result.Add(laObj);
                }
            }

            return result;
        }

        ILayoutObjectAdapter ILayoutManager.GetLayoutObjectAdapter(object item)
        {
            return GetLayoutObjectAdapter(item);
        }

        protected virtual ILayoutObjectAdapter GetLayoutObjectAdapter(object item)
        {
            // Anything the factory returns that is not an ILayoutObjectAdapter, including null,
            // becomes null.
            var adapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(item);
            return adapter as ILayoutObjectAdapter;
        }
    }
}
