/*
 * Holds a menu's action items in a sortable binding list that raises list-change events and, in
 * the designer, allows adding rows.
 */
using System;
using System.ComponentModel;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Collections;

namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
    public class ActionItemListCF : SortableBindingList<IActionItem>
    {
        public ActionItemListCF()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                AllowNew = true;
            }
            RaiseListChangedEvents = true;
        }

        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            base.OnAddingNew(e);
            // Base handling runs first, then NewObject is replaced with a new ActionItemCF created
            // by reflection.
            e.NewObject = Activator.CreateInstance(Type.GetType("Peldevio.ApplicationFramework.Controls.ActionMenu.ActionItemCF"));
        }
    }
}
