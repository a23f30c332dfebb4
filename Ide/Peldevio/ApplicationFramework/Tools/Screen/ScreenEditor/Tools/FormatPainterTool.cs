/*
 * Copies appearance from the control that was the primary selection when the tool was created onto
 * one control the user left-clicks, recording every change under a single parent undo unit. A
 * click is hit-tested by a SelectTool at the pointer position on the adorner, and copying happens
 * only when exactly one element is hit. Fill, font, effect, effects and stroke infos come from the
 * source's appearance adapter, and two properties are copied by reflection unless the target
 * property is data-bound. When the tool ends, the objects hit by the last click become the
 * selection.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance;
using Peldevio.ApplicationFramework.Controls.Undo;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Tools
{
    public class FormatPainterTool : ScreenTool
    {
        private const string cursorResourceString = "Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Resources.formatpainter.cur";
        private readonly ILazy<IPropertyBinderFactory> propertyBinderFactory;
        /// <summary>
        /// Captured once in the constructor from the primary selection and never changed
        /// afterwards; it is null when no selection service is available.
        /// </summary>
        private readonly object sourceControl;
        /// <summary>
        /// Replaced on each left click with the hit-test result, even when that result does not
        /// lead to a copy.
        /// </summary>
        private List<FrameworkElement> clickedObjects;
        private ISelectionService selectionService;
        private IUndoService undoService;
        private static Cursor cursor;

        public FormatPainterTool(IPeldevioDesignerHost designerHost)
            : base(designerHost)
        {
            propertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
            var primarySelection = SelectionService?.PrimarySelection;
            sourceControl = primarySelection;
        }

        protected override System.Windows.Input.Cursor Cursor
        {
            get
            {
                using (var stream = GetType().Assembly.GetManifestResourceStream("Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Resources.formatpainter.cur"))
                    cursor = new System.Windows.Input.Cursor(stream);
                return cursor;
            }
        }

        /// <summary>
        /// The tool creates no new elements; all its work happens on mouse down.
        /// </summary>
        protected override IList<FrameworkElement> BeginDraw(Point start, bool isCopy) => null;

        protected override void EndTool()
        {
            base.EndTool();
            // Before any click nothing changes; otherwise every hit object is selected, including
            // a multi-hit that copied nothing.
            if (clickedObjects == null)
                return;
            SelectionService.SetSelectedComponents((ICollection)clickedObjects);
        }

        private IUndoService CurrentUndoService
        {
            get
            {
                // Looked up on first use through IUndoManager and cached; if the lookup or cast
                // yields null, formats are still copied but without undo records.
                if (undoService == null)
                    undoService = ServiceContainerCF.GetServiceSafe<IUndoManager>() as IUndoService;
                return undoService;
            }
        }

        private ISelectionService SelectionService
        {
            get
            {
                // Resolved on first access and cached; the constructor reads it, so the lookup
                // happens at construction time.
                if (selectionService == null)
                    selectionService = GetService(typeof(ISelectionService)) as ISelectionService;
                return selectionService;
            }
        }

        private void CopyFormatPainterSettings(MouseEventArgs e)
        {
            SelectTool selectTool = null;
            Point point = new Point(e.GetPosition((IInputElement)Adorner).X, e.GetPosition((IInputElement)Adorner).Y);
            selectTool = new SelectTool(DesignerHost);
            clickedObjects = selectTool.GetClickedObjects(point);
            // Zero hits or more than one hit ends the click without copying anything.
            if (clickedObjects == null || clickedObjects.Count != 1)
                return;
            IParentUndoUnit parentUndoUnit = null;
            // All undo units registered during the copy are grouped under this parent, so a single
            // undo reverts the whole paint.
            if (CurrentUndoService != null)
                parentUndoUnit = CurrentUndoService.OpenParentUndo(CommandTextsIde.FormatPainter);
            CopyFormatInfo(sourceControl, clickedObjects[0], parentUndoUnit);
            if (CurrentUndoService != null)
                CurrentUndoService.CloseParentUndo(parentUndoUnit);
        }

        /// <summary>
        /// Order matters here: fill, font and effect are applied and committed before
        /// UseDefaultSettings is copied, and then effects, EffectAllowed and stroke follow. An
        /// exception stops the copy at the failing step, and the steps already done stay applied.
        /// </summary>
        public void CopyFormatInfo(object source, object target, IParentUndoUnit parentUndoUnit)
        {
            IAppearanceAdapter sourceAppearanceAdapter = AppearanceAdapterService.GetAdapter(source);
            IAppearanceAdapter targetAppearanceAdapter = AppearanceAdapterService.GetAdapter(target);
            // If either object has no appearance adapter, nothing is copied.
            if (sourceAppearanceAdapter == null || targetAppearanceAdapter == null)
                return;
            try
            {
                SetInfo<IFillInfo>(sourceAppearanceAdapter, targetAppearanceAdapter, parentUndoUnit);
                SetInfo<IFontInfo>(sourceAppearanceAdapter, targetAppearanceAdapter, parentUndoUnit);
                SetInfo<IEffectInfo>(sourceAppearanceAdapter, targetAppearanceAdapter, parentUndoUnit);
                targetAppearanceAdapter.CommitAppearance();
                SetPropertyValue(PropertyAdapterBase.PropertyUseDefaultSettings, source, target, parentUndoUnit);
                SetInfo<IEffectsInfo>(sourceAppearanceAdapter, targetAppearanceAdapter, parentUndoUnit);
                SetPropertyValue("EffectAllowed", source, target, parentUndoUnit);
                SetInfo<IStrokeInfo>(sourceAppearanceAdapter, targetAppearanceAdapter, parentUndoUnit);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Looks up the property by name on the runtime types of both objects, so source and target
        /// may be different control types. The undo unit for the target is registered before the
        /// new value is written.
        /// </summary>
        private void SetPropertyValue(string propertyName, object source, object target, IParentUndoUnit parentUndo)
        {
            try
            {
                PropertyInfo sourceProperty = source.GetType().GetProperty(propertyName);
                PropertyInfo targetProperty = target.GetType().GetProperty(propertyName);
                object value = null;
                // Skipped when either type lacks the property or the target property has a
                // binding, so bound values are not overwritten.
                if (sourceProperty == null || targetProperty == null || BindingFilter(propertyName, target))
                    return;
                if (parentUndo != null)
                {
                    // The target must be a FrameworkElement whenever undo is recorded.
                    UndoProperty undoProperty = new UndoProperty((FrameworkElement)target, propertyName, DesignerHost);
                    parentUndo.RegisterUndoUnit((IUndoUnit)undoProperty);
                }
                value = sourceProperty.GetValue(source, (object[])null);
                targetProperty.SetValue(target, value, (object[])null);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns true only when the target's binder is a WPF binder and it reports a binding for
        /// this property.
        /// </summary>
        private bool BindingFilter(string propertyName, object target) => propertyBinderFactory.Value.GetPropertyBinder(target) is IPropertyBinderWpf propertyBinder && propertyBinder.GetBinding(target, propertyName) != null;

        private void SetInfo<T>(
          IAppearanceAdapter sourceAppearanceAdapter,
          IAppearanceAdapter targetAppearanceAdapter,
          IParentUndoUnit parentUndo)
          where T : class, IAppearanceInfo
        {
            // A null default info means the source has nothing of this kind to copy, so the target
            // is left untouched.
            T defaultInfo = sourceAppearanceAdapter.GetDefaultInfo<T>();
            if ((object)defaultInfo == null)
                return;
            if (parentUndo != null)
            {
                // Created from the target before the info is applied.
                UndoAppearanceInfo<T> undoUnit = UndoAppearanceInfo<T>.CreateUndoUnit(string.Empty, targetAppearanceAdapter);
                parentUndo.RegisterUndoUnit(undoUnit);
            }
            defaultInfo.SetAllPropertiesChanged();
            targetAppearanceAdapter.ApplyDefaultInfo<T>(defaultInfo);
        }

        /// <summary>
        /// Each left click performs one paint attempt.
        /// </summary>
        protected override void OnMouseLeftButtonDown(object sender, MouseEventArgs e) => CopyFormatPainterSettings(e);
    }
}
