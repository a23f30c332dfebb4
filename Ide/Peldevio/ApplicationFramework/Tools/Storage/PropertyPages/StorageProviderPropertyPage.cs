namespace Peldevio.ApplicationFramework.Tools.Storage.PropertyPages;

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Storage.Settings;

/// <summary>
///     The storage provider property page.
/// </summary>
public class StorageProviderPropertyPage : PropertyPage, IComponentConnector
{
    #region Fields

    private bool _contentLoaded;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="StorageProviderPropertyPage" /> class.
    /// </summary>
    public StorageProviderPropertyPage()
    {
        this.ViewModel = new StorageSettingsViewModel();
        this.InitializeComponent();
    }

    #endregion

    #region Public Properties

    /// <summary>
    ///     Gets the ViewModel.
    /// </summary>
    public StorageSettingsViewModel ViewModel { get; }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    ///     The apply.
    /// </summary>
    public override void Apply()
    {
        this.ViewModel.Apply();
    }

    /// <summary>
    ///     The validate.
    /// </summary>
    /// <returns>
    ///     The validation result.
    /// </returns>
    public override bool Validate()
    {
        if (!this.ViewModel.Validate())
        {
            return false;
        }

        return this.IsValid();
    }

    #endregion

    #region Methods

    /// <summary>
    ///     Loads the component.
    /// </summary>
    public void InitializeComponent()
    {
        if (this._contentLoaded)
        {
            return;
        }

        this._contentLoaded = true;
        Uri resourceLocater = new Uri(
            "/Ide;component/peldevio/applicationframework/tools/storage/propertypages/storageproviderpropertypage.xaml",
            UriKind.Relative);

        Application.LoadComponent(this, resourceLocater);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
        this._contentLoaded = true;
    }

    #endregion
}
