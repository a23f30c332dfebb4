/*
 * Drives appearance editing (font, fill, stroke, effects) for the screen editor's current
 * selection through per-object appearance adapters obtained from an adapter service. Reads come
 * from the primary selection's adapter alone, while writes go to every adapter found in the
 * selected components, descending into groups. Each write first queues undo units in a shared
 * pending list. CommitAppearance then registers that list under one parent undo entry and commits
 * the adapters, while RevertAppearance reverts the adapters and drops the list. Every apply call
 * is therefore meant to be followed by one of those two.
 */
using System;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Commands;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Undo;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Commands
{
    public class AppearanceCommands : AppearanceCommandsBase
    {
        /// <summary>
        /// Undo units queued by apply calls; they accumulate across calls until CommitAppearance
        /// registers them, and both commit and revert clear the list.
        /// </summary>
        private readonly List<UndoUnit> undoUnits;
        private IAppearanceAdapterService appearanceAdapterService;
        /// <summary>
        /// Looked up on every access rather than cached; it yields null when the manager is missing
        /// or does not implement IUndoService, and commits then register no undo.
        /// </summary>
        internal IUndoService undoService => ServiceContainerCF.GetServiceSafe<IUndoManager>() as IUndoService;

        public AppearanceCommands(IServiceProvider serviceProvider)
                : base(serviceProvider)
        {
            undoUnits = new List<UndoUnit>();
        }
        /// <summary>
        /// Resolved lazily from the service provider; a null result is not remembered, so the
        /// lookup is retried on the next access.
        /// </summary>
        public IAppearanceAdapterService AppeareanceAdapterService
        {
            get
            {
                if (appearanceAdapterService == null)
                {
                    appearanceAdapterService = ServiceProvider.GetService(typeof(IAppearanceAdapterService)) as IAppearanceAdapterService;
                }
                return appearanceAdapterService;
            }
        }

        public override List<IFillInfo> FillInfoList => GetFillInfoList(PrimarySelection);
        /// <summary>
        /// Each Default* getter reads from the primary selection only, while the setter applies to
        /// all selected adapters and only queues undo units, leaving commit or revert to the
        /// caller.
        /// </summary>
        public override IFontInfo DefaultFontInfo
        {
            get => GetDefaultInfo<IFontInfo>();
            set => ApplyDefaultInfo(value);
        }
        public override IFillInfo DefaultFillInfo
        {
            get => GetDefaultInfo<IFillInfo>();
            set => ApplyDefaultInfo(value);
        }
        public override IStrokeInfo DefaultStrokeInfo
        {
            get => GetDefaultInfo<IStrokeInfo>();
            set => ApplyDefaultInfo(value);
        }
        public override IEffectsInfo DefaultEffectsInfo
        {
            get => GetDefaultInfo<IEffectsInfo>();
            set => ApplyDefaultInfo(value);
        }
        public override IEffectInfo DefaultEffectInfo
        {
            get => GetDefaultInfo<IEffectInfo>();
            set => ApplyDefaultInfo(value);
        }
        public override IAppearanceAdapter SelectedAppearanceAdapter => GetSelectedAppearanceAdapter(PrimarySelection);
        public override bool HasAppearance(object obj)
        {
            if (AppeareanceAdapterService == null)
            {
                return false;
            }
            return AppeareanceAdapterService.HasAppearance(obj);
        }
        /// <summary>
        /// Returns true only when every object has an appearance, so an empty collection yields
        /// true, and a missing adapter service makes any non-empty collection false.
        /// </summary>
        public override bool HasAppearance(ICollection objectList)
        {
            foreach (object obj in objectList)
            {
                if (!HasAppearance(obj))
                {
                    return false;
                }
            }
            return true;
        }
        public bool HasFontAppearance(object obj)
        {
            if (AppeareanceAdapterService == null)
            {
                return false;
            }
            return AppeareanceAdapterService.HasFontAppearance(obj);
        }
        /// <summary>
        /// Follows the same all-or-nothing rule as HasAppearance: an empty collection yields true,
        /// and a single object without font appearance yields false.
        /// </summary>
        public bool HasFontAppearance(ICollection objectList)
        {
            foreach (object obj in objectList)
            {
                if (!HasFontAppearance(obj))
                {
                    return false;
                }
            }
            return true;
        }
        public override List<IAppearanceAdapter> GetSelectedAppearanceAdapters()
        {
            List<IAppearanceAdapter> list = new List<IAppearanceAdapter>();
            GetSelectedAdapters(SelectedComponents, list);
            return list;
        }
        /// <summary>
        /// Uses the adapter of PrimarySelection alone, not the whole selection; with no adapter it
        /// returns default(T), which is null for reference types.
        /// </summary>
        public override T GetDefaultInfo<T>()
        {
            IAppearanceAdapter appearanceAdapter = GetSelectedAppearanceAdapter(PrimarySelection);
            if (appearanceAdapter != null)
            {
                return appearanceAdapter.GetDefaultInfo<T>();
            }
            return default;
        }
        public override T GetInfo<T>(string propertyName)
        {
            IAppearanceAdapter appearanceAdapter = GetSelectedAppearanceAdapter(PrimarySelection);
            if (appearanceAdapter != null)
            {
                return appearanceAdapter.GetInfo<T>(propertyName);
            }
            return default;
        }
        /// <summary>
        /// Skips unchanged infos and empty selections. Otherwise the undo units are queued before
        /// any adapter is changed, so they are created while the adapters still hold their previous
        /// values. Nothing is committed here.
        /// </summary>
        public override void ApplyDefaultInfo<T>(T modifiedInfo)
        {
            if (!modifiedInfo.IsChanged)
            {
                return;
            }
            List<IAppearanceAdapter> selectedAppearanceAdapters = GetSelectedAppearanceAdapters();
            if (selectedAppearanceAdapters.Count == 0)
            {
                return;
            }
            CreateAndAddAppearanceUndoUnit<T>(selectedAppearanceAdapters);
            foreach (IAppearanceAdapter obj in selectedAppearanceAdapters)
            {
                obj.ApplyDefaultInfo(modifiedInfo);
            }
        }
        /// <summary>
        /// Unlike ApplyDefaultInfo there is no empty-selection check, but an empty selection simply
        /// queues no units and touches no adapter.
        /// </summary>
        public override void ApplyInfo<T>(string propertyName, T modifiedInfo)
        {
            if (!modifiedInfo.IsChanged)
            {
                return;
            }
            List<IAppearanceAdapter> selectedAppearanceAdapters = GetSelectedAppearanceAdapters();
            CreateAndAddAppearanceUndoUnit<T>(propertyName, selectedAppearanceAdapters);
            foreach (IAppearanceAdapter obj in selectedAppearanceAdapters)
            {
                obj.ApplyInfo(propertyName, modifiedInfo);
            }
        }
        /// <summary>
        /// Pending units are grouped under one parent undo entry named by undoText, so a series of
        /// apply calls undoes as a single step. The list is cleared whether or not an undo service
        /// exists, and then each selected adapter is told to commit.
        /// </summary>
        public override void CommitAppearance(string undoText)
        {
            if (undoService != null)
            {
                IParentUndoUnit parentUndoUnit = undoService.OpenParentUndo(undoText);
                if (undoUnits.Count > 0)
                {
                    foreach (UndoUnit undoUnit in undoUnits)
                    {
                        undoService.RegisterUndoUnit(undoUnit);
                    }
                    parentUndoUnit.Close();
                }
            }
            undoUnits.Clear();
            foreach (IAppearanceAdapter appearanceAdapter in GetSelectedAppearanceAdapters())
            {
                appearanceAdapter.CommitAppearance();
            }
        }
        /// <summary>
        /// Adapters are reverted first and the queued undo units are discarded, so nothing from the
        /// abandoned edit reaches the undo history.
        /// </summary>
        public override void RevertAppearance()
        {
            foreach (IAppearanceAdapter appearanceAdapter in GetSelectedAppearanceAdapters())
            {
                appearanceAdapter.RevertAppearance();
            }
            undoUnits.Clear();
        }

        /// <summary>
        /// Self-contained command: it queues undo units against each adapter's default font info,
        /// changes the size, then commits at once under its own undo text. DecreaseFontSize below
        /// follows the same sequence.
        /// </summary>
        public override void IncreaseFontSize()
        {
            List<IAppearanceAdapter> selectedAppearanceAdapters = GetSelectedAppearanceAdapters();
            CreateAndAddAppearanceUndoUnit<IFontInfo>(selectedAppearanceAdapters);
            foreach (IAppearanceAdapter adapter in selectedAppearanceAdapters)
            {
                adapter.IncreaseFontSize();
            }
            CommitAppearance(TextsIde.IncreaseFontSizeUndoText);
        }

        public override void DecreaseFontSize()
        {
            List<IAppearanceAdapter> selectedAppearanceAdapters = GetSelectedAppearanceAdapters();
            CreateAndAddAppearanceUndoUnit<IFontInfo>(selectedAppearanceAdapters);
            foreach (IAppearanceAdapter adapter in selectedAppearanceAdapters)
            {
                adapter.DecreaseFontSize();
            }
            CommitAppearance(TextsIde.DecreaseFontSizeUndoText);
        }
        /// <summary>
        /// Walks the selection depth-first. A Group contributes its items' adapters rather than its
        /// own, and objects with no adapter are skipped. Example: the selection [A, Group{B, C}],
        /// where C has no adapter, gives [A, B].
        /// </summary>
        private void GetSelectedAdapters(ICollection selectedComponents, List<IAppearanceAdapter> selectedAppearanceAdapters)
        {
            if (selectedComponents == null)
            {
                return;
            }
            foreach (object component in selectedComponents)
            {
                if (component is Group group)
                {
                    GetSelectedAdapters(group.Items, selectedAppearanceAdapters);
                    continue;
                }
                IAppearanceAdapter adapter = GetSelectedAppearanceAdapter(component);
                if (adapter != null)
                {
                    selectedAppearanceAdapters.Add(adapter);
                }
            }
        }
        private IAppearanceAdapter GetSelectedAppearanceAdapter(object obj)
        {
            if (AppeareanceAdapterService == null)
            {
                return null;
            }
            return AppeareanceAdapterService.GetAppearanceAdapter(obj);
        }
        /// <summary>
        /// Returns null, not an empty list, when the object has no adapter or the adapter service
        /// is unavailable.
        /// </summary>
        public override List<IFillInfo> GetFillInfoList(object obj)
        {
            IAppearanceAdapter appearanceAdapter = GetSelectedAppearanceAdapter(obj);
            if (appearanceAdapter == null)
            {
                return null;
            }
            return appearanceAdapter.FillInfoList;
        }
        /// <summary>
        /// An empty property name makes GetPropertyOldInfo read the default info instead of a named
        /// one.
        /// </summary>
        private void CreateAndAddAppearanceUndoUnit<T>(List<IAppearanceAdapter> selectedAppearanceAdapters) where T : class, IAppearanceInfo
        {
            CreateAndAddAppearanceUndoUnit<T>(string.Empty, selectedAppearanceAdapters);
        }
        /// <summary>
        /// Adapters whose current info of type T is null get no undo unit; for example, three
        /// adapters where one returns null queue two units. Units get an empty description, and the
        /// text is set on the parent entry in CommitAppearance.
        /// </summary>
        private void CreateAndAddAppearanceUndoUnit<T>(string propertyName, List<IAppearanceAdapter> selectedAppearanceAdapters) where T : class, IAppearanceInfo
        {
            foreach (IAppearanceAdapter adapter in selectedAppearanceAdapters)
            {
                T oldInfo = GetPropertyOldInfo<T>(adapter, propertyName);
                if (oldInfo == null)
                {
                    continue;
                }
                UndoAppearanceInfo<T> undoUnit = UndoAppearanceInfo<T>.CreateUndoUnit("", adapter, propertyName);
                undoUnits.Add(undoUnit);
            }
        }
        private T GetPropertyOldInfo<T>(IAppearanceAdapter adapter, string propertyName) where T : class, IAppearanceInfo
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return adapter.GetDefaultInfo<T>();
            }
            return adapter.GetInfo<T>(propertyName);
        }
    }
}
