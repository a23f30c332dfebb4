/*
 * Backs the screen group selection dialog. On construction it reads the screen groups under the
 * screen root from the IDE's screen group service into ScreenGroups, sorted by name. Setup then
 * stores the screen being edited and preselects the group whose name equals that screen's Group,
 * and the dialog returns that selection as its result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.ViewModels;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer
{
    public class SelectScreenGroupDialogWindowViewModel : LocalViewModel
    {
        private Observable<IScreenDesignerProjectItem> projectItem;
        private readonly ObservableCollection<ScreenGroupProjectItem> screenGroups;
        private IScreenGroupProjectItem selectedGroup;
        public Observable<IScreenDesignerProjectItem> ProjectItem
        {
            get => projectItem;
            set => projectItem = value;
        }
        public ObservableCollection<ScreenGroupProjectItem> ScreenGroups => screenGroups;
        public SelectScreenGroupDialogWindowViewModel()
        {
            projectItem = new Observable<IScreenDesignerProjectItem>();
            screenGroups = new ObservableCollection<ScreenGroupProjectItem>();

            // Only ScreenGroupProjectItem children are listed, ordered by name, so groups "Beta"
            // and "Alpha" appear as Alpha, Beta.
            ServiceContainerCF.GetService<IScreenGroupServiceIde>().ScreenRoot.ProjectItems.OfType<ScreenGroupProjectItem>().OrderBy(a => a.Name).Each(AddGroup);
        }
        public IScreenGroupProjectItem SelectedGroup
        {
            get => selectedGroup;
            set
            {
                // Null is ignored, so a failed lookup in Setup keeps any earlier selection instead
                // of clearing it.
                if(value == null)
                {
                    return;
                }

                selectedGroup = value;
                FirePropertyChanged(() => SelectedGroup);
            }
        }
        public void Setup(IScreenDesignerProjectItem projectItem)
        {
            ProjectItem.Value = projectItem;

            if (ScreenGroups != null)
            {
                // A screen with no group or an unknown group matches nothing and yields null,
                // which the setter ignores; two groups with the same name would make
                // SingleOrDefault throw.
                SelectedGroup = ScreenGroups.SingleOrDefault(a => a.Name.Equals(projectItem.Group));
            }
        }

        private void AddGroup(ScreenGroupProjectItem a)
        {
            ScreenGroups.Add(a);
        }
    }
}
