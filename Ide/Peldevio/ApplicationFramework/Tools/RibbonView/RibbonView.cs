/*
 * Displays ribbon items by turning each visible item into a bindable command. ReplaceItems takes a
 * list copy of the given items and calls Update. Update builds one command per visible item and
 * sets that list as the DataContext. RibbonItems stays null until ReplaceItems runs, so an earlier
 * Update would throw. Visibility is read only during Update, so later changes need another Update.
 */
namespace Peldevio.ApplicationFramework.Tools.RibbonView;

using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using Core.Api.RibbonView;

using Peldevio.ApplicationFramework.Common.Commands;

public partial class RibbonView : ContentControl
{
    private List<IRibbonItem> ribbonItems;

    public RibbonView()
    {
        this.InitializeComponent();
    }

    private List<IRibbonItem> RibbonItems
    {
        get
        {
            return this.ribbonItems;
        }

        set
        {
            this.ribbonItems = value;
        }
    }

    public void ReplaceItems(IEnumerable<IRibbonItem> ribbonItems)
    {
        // Taking a list copy means later changes to the source sequence go unseen until
        // ReplaceItems is called again.
        this.RibbonItems = ribbonItems.ToList();
        this.Update();
    }

    public void Update()
    {
        var runtimeRibbonItems = this.RibbonItems.Where(item => item.Visible).Select(this.CreateCommand).ToList();
        this.DataContext = runtimeRibbonItems;
    }

    private LocalDelegateCommand CreateCommand(IRibbonItem item)
    {
        // Both delegates pass the item itself to its own command's Execute and CanExecute.
        var command = new LocalDelegateCommand(
                                               this,
                                               () => item.Command.Execute(item),
                                               () => item.Command.CanExecute(item))
                          {
                              LargeImageUri = item.ImageLocationLarge != null ? new System.Uri(item.ImageLocationLarge) : null,
                              SmallImageUri = item.ImageLocationLarge != null ? new System.Uri(item.ImageLocationLarge) : null,
                              Text = item.Text,
                              ToolTipDescription = item.ToolTipDescription,
                              ToolTipTitle = item.ToolTipTitle
                          };

        // FontIcon is copied only when the item's command is a CommandBase; otherwise it is null.
        command.FontIcon = (item.Command as CommandBase)?.FontIcon;

        return command;
    }
}
