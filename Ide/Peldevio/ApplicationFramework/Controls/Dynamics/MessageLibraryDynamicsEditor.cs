/*
 * Provides an editor control that binds a chosen message group from the project's message library,
 * as dynamics, to the selected components. The Windows Forms control hosts a WPF combo box through
 * an ElementHost. The combo box is filled from the library's visible groups when the control is
 * built. Setting DependencyProperty makes a binder for the current element and shows the combo box
 * only if dynamics are already set. It then selects the group named by the existing converter.
 * Applying builds a converter from the chosen group's name, and SelectGroup later reads that same
 * name back.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl;
using Peldevio.ApplicationFramework.Controls.Dynamics;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;
using Core.Api.Service;
using Core.Api.Utilities;
using Container = System.ComponentModel.Container;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    public class MessageLibraryDynamicsEditor : DynamicsEditorBase
    {
        private readonly ILazy<IProtectableItemServiceIde> _protectableItemServiceIde;
        #region Designer
        
        private IContainer components;
        private ImageTextComboBox dropDown;
        private ElementHost elementHost1;
        public MessageLibraryDynamicsEditor() : this(ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>())
        {
        }
        

        public MessageLibraryDynamicsEditor(ILazy<IProtectableItemServiceIde> protectableItemServiceIde)
        {
            _protectableItemServiceIde = protectableItemServiceIde;
            InitializeComponent();
            PopulateDropDown();
            // Attached after PopulateDropDown, so selecting the first group during construction
            // does not mark the editor dirty. Only later selection changes do.
            dropDown.SelectionChanged += (sender, e) => { this.IsDirty = true; };
            dropDown.ItemStyle = ItemStyles.TextOnly;
        }

        public override DependencyProperty DependencyProperty
        {
            get { return base.DependencyProperty; }
            set
            {
                base.DependencyProperty = value;
                UpdateDynamicsBinder();
                UpdateDropDownWidth();
            }
        }

        private void UpdateDynamicsBinder()
        {
            // If any step throws, the remaining steps are skipped and the exception is dropped, so
            // RefreshUI and SelectGroup may not run for this property.
            try
            {
                var binder = CreateDynamicsBinder<MessageLibraryDynamicsBinder>(this.Element, DependencyProperty);
                this.DynamicsBinder = binder;
                ((DataSourceSelectorViewModelBase)DataSourceSelectorViewModel).SelectedBindingSourceDescription =
                    BindingSourceDescriptionViewModel.Create(DynamicsBinder.Source);
                RefreshUI();
                SelectGroup(binder);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Matches the converter's group name against the combo box items by exact name. For
        /// example, a converter naming "Alarms" selects the item whose Name is "Alarms". If no item
        /// matches, the current selection stays as it is.
        /// </summary>
        private void SelectGroup(MessageLibraryDynamicsBinder binder)
        {
            if (binder.MessageLibraryDynamicsConverter == null)
                return;

            var mlDynConv = (MessageLibraryDynamicsConverterCF) binder.MessageLibraryDynamicsConverter;
            string t = mlDynConv.MessageLibraryGroupName;
            if (string.IsNullOrEmpty(t))
                return;

            // With no items to pick from, the selection is cleared and the editor is marked dirty
            // instead.
            if (dropDown.ItemsSource == null)
            {
                dropDown.SelectedIndex = -1;
                IsDirty = true;
                return;
            }

            var enumerator = dropDown.ItemsSource.GetEnumerator();
            // The non-generic enumerator may not be disposable. A using on null is allowed, so
            // disposal happens only when it is.
            using (enumerator as IDisposable)
            {
                while (enumerator.MoveNext())
                {
                    var item = (MessageGroup)enumerator.Current;
                    if (item.Name == t)
                    {
                        dropDown.SelectedItem = item;
                        return;
                    }
                }
            }
        }

        protected override void FireSelectionDone()
        {
            base.FireSelectionDone();
            RefreshUI();
        }
        private void RefreshUI()
        {
            // Hides the group picker when the element has no dynamics.
            elementHost1.Visible = IsDynamicsSet;
        }

        void PopulateDropDown()
        {
            MessageLibrary library = GetMessageLibrary();

            if (library == null)
                return;

            // The Where query is deferred, so IsVisible is checked again each time the combo box
            // enumerates the groups.
            dropDown.ItemsSource = library.Groups.Where(IsVisible);
            
            if (library.Groups.Count > 0)
                dropDown.SelectedIndex = 0;
        }

        private static MessageLibrary GetMessageLibrary()
        {
            IProjectItemFinder projectItemFinder = ServiceContainerCF.GetService<IProjectItemFinder>();
            // Only an object of exactly type MessageLibrary matches. A subclass instance would
            // not.
            var projItem = projectItemFinder.GetProjectItem(a => a.ContainedObject != null &&
                                                                 a.ContainedObject.GetType() ==
                                                                 typeof (MessageLibrary));

            if (projItem == null)
                return null;

            return (MessageLibrary) projItem.ContainedObject;
        }

        protected override T CreateDynamicsBinder<T> (FrameworkElement frameworkElement, DependencyProperty dependencyProperty)
        {
            // The as cast yields null when T cannot hold a MessageLibraryDynamicsBinder.
            return new MessageLibraryDynamicsBinder(frameworkElement, dependencyProperty) as T;
        }

        protected override void RemoveDynamicsOnSelectedElements()
        {
           base.RemoveDynamicsOnSelectedElements();
           // Passing false picks the targets for removal, and the binder then clears its dynamics
           // from them.
           var targets = SetupSelectedTargets<MessageLibraryDynamicsBinder>(
                        CommandFacade.Instance.SelectedComponents, DependencyProperty, false);
                    DynamicsBinder.Clear<MessageLibraryDynamicsBinder>(targets);
        }



        /// <summary>
        /// Looked up from the service container on each access.
        /// </summary>
        private static IMessageBoxServiceIde MessageBox
        {
            get { return ServiceContainerCF.GetService<IMessageBoxServiceIde>(); }
        }

        protected override void SetDynamicsOnSelectedElements()
        {
            var data = (MessageGroup)dropDown.SelectedItem;
            // Without a selected group, a message is shown and the method returns before the base
            // call, so no element is changed.
            if (data== null )
            {
                MessageBox.Show(TextsIde.SelectAMessageGroupMsgBoxText);

                return;
            }
            base.SetDynamicsOnSelectedElements();
            var binder = CreateDynamicsBinder<MessageLibraryDynamicsBinder>(this.Element, DependencyProperty);
            binder.Source = SelectedBindingSourceDescription;
            // The group name stored here is what SelectGroup later reads back to restore the
            // selection.
            binder.MessageLibraryDynamicsConverter = new MessageLibraryDynamicsConverter(data.Name);
            
            this.DynamicsBinder = binder;
            // выполняем основную часть
            DynamicsBinder.Apply<MessageLibraryDynamicsBinder>(SetupSelectedTargets<MessageLibraryDynamicsBinder>(
                CommandFacade.Instance.SelectedComponents, DependencyProperty, true));
        }

        #region Dispose

        /// <summary>
        /// components is disposed only when disposing is true, and the base dispose always runs
        /// afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region WindowsFormsDesigner

        /// <summary>
        /// The WPF combo box becomes the ElementHost's child. Child index 0 moves the host to the
        /// front of the control's z-order.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(MessageLibraryDynamicsEditor));
            this.elementHost1 = new ElementHost();
            this.dropDown = new ImageTextComboBox();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = this.dropDown;
            // 
            // MessageLibraryDynamicsEditor
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.elementHost1);
            this.Name = "MessageLibraryDynamicsEditor";
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.SetChildIndex(this.elementHost1, 0);
            this.ResumeLayout(false);
        }

        #endregion

        #endregion

        private bool IsVisible(IMessageGroup group)
        {
            // The first call resolves the lazily provided protectable-item service.
            return _protectableItemServiceIde.Value.IsVisible(group);
        }
    }
}
