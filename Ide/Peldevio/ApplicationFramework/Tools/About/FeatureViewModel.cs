/*
 * Wraps one feature for data binding. Both constructors end by copying the id and texts out of a
 * FeatureDto into fields. The name, friendly name and description can then be edited, and each
 * change raises a property-changed notification through SetAndFirePropertyChanged. DeleteCommand
 * asks the feature configuration facade to remove the feature by its id. Nothing shown writes the
 * edited texts back to the facade.
 */
using System;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;
using Core.Utilities.Assertion;
using Core.Api.Feature;

namespace Peldevio.ApplicationFramework.Tools.About
{
  public class FeatureViewModel : NotifyPropertyChanged
  {
    private readonly Guid _id;
    private string _name;
    private string _friendlyName;
    private string _description;
    private readonly ICommand _deleteCommand;
    private readonly IFeatureConfigurationFacade _featureConfigurationFacade;


    /// <summary>
    /// Builds a FeatureDto from the secured feature's InternalId and texts, so the DTO's non-null
    /// assertions also guard this path.
    /// </summary>
    public FeatureViewModel(IFeatureConfigurationFacade featureConfigurationFacade, ISecuredFeature feature)
      : this(featureConfigurationFacade, new FeatureDto(feature.InternalId, feature.Name, feature.FriendlyName, feature.Description))
    {

    }

    public FeatureViewModel(IFeatureConfigurationFacade featureConfigurationFacade, FeatureDto dto)
    {
      Assert.IsNotNull(featureConfigurationFacade);

      Assert.IsNotNull(dto);

      _id = dto.Id;

      _name = dto.Name;

      _friendlyName = dto.FriendlyName;

      _description = dto.Description;

      _deleteCommand = new AutoDelegateCommand(ExecuteDeleteCommand);

      _featureConfigurationFacade = featureConfigurationFacade; 
    }

    public Guid Id
    {
      get
      {
        return _id;
      }
    }

    public string Name
    {
      get
      {
        return _name;
      }

      set
      {
        SetAndFirePropertyChanged(() => Name, ref _name, value);
      }
    }

    public string FriendlyName
    {
      get
      {
        return _friendlyName;
      }

      set
      {
        SetAndFirePropertyChanged(() => FriendlyName, ref _friendlyName, value);
      }
    }

    public string Description
    {
      get
      {
        return _description;
      }

      set
      {
        SetAndFirePropertyChanged(() => Description, ref _description, value);
      }
    }

    public ICommand DeleteCommand
    {
      get
      {
        return _deleteCommand;
      }
    }

    private void ExecuteDeleteCommand()
    {
      // Removal is keyed only by the id captured at construction, so editing the name properties
      // never changes which feature is removed.
      _featureConfigurationFacade.RemoveFeature(_id);
    }
  }
}
