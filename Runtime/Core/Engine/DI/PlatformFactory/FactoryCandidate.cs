namespace Core.Engine.DI.PlatformFactory
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using log4net;

  /// <summary>
  /// Information about candidats for a factory
  /// </summary>
  public class FactoryCandidate
  {
    /// <summary>
    /// One logger shared by all candidates.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(typeof(FactoryCandidate));
    /// <summary>
    /// Usages are appended only; there is no removal or deduplication.
    /// </summary>
    private readonly List<FactoryCandidateUsage> usages;

    private Type instanceType;
    private Type exportType;
    private string instanceTypeName;
    private string exportTypeName;
    private int exportTypePriorityOrder;
    private Type featureType;

    /// <summary>
    /// Initializes a new instance of the <see cref="FactoryCandidate"/> class.
    /// </summary>
    /// <param name="instanceTypeName">Name of the implementation type.</param>
    /// <param name="exportTypeName">Name of the export type.</param>
    /// <param name="exportTypePriorityOrder">The export type priority order.</param>
    /// <param name="featureType">The securing implementation</param>
    public FactoryCandidate(string instanceTypeName, string exportTypeName, int exportTypePriorityOrder, Type featureType)
    {
      this.InstanceTypeName = instanceTypeName;
      this.ExportTypeName = exportTypeName;
      this.ExportTypePriorityOrder = exportTypePriorityOrder;
      this.FeatureType = featureType;
      this.usages = new List<FactoryCandidateUsage>();
    }

    /// <summary>
    /// Gets the name of the implementation type.
    /// </summary>
    /// <value>The name of the implementation type.</value>
    public string InstanceTypeName
    {
      get
      {
        return this.instanceTypeName;
      }

      private set
      {
        this.instanceTypeName = value;
      }
    }

    /// <summary>
    /// Gets the name of the export type.
    /// </summary>
    /// <value>The name of the export type.</value>
    public string ExportTypeName
    {
      get
      {
        return this.exportTypeName;
      }
      
      private set
      {
        this.exportTypeName = value;
      }
    }

    /// <summary>
    /// Gets the implementation type.
    /// </summary>
    /// <value>The implementation type.</value>
    public Type InstanceType
    {
      get
      {
        // Resolved lazily and cached, but a failed load stays null and is retried on every access.
        if (this.instanceType == null)
        {
          this.instanceType = LoadType(this.InstanceTypeName);
        }

        return this.instanceType;
      }
    }

    /// <summary>
    /// Gets the export type.
    /// </summary>
    /// <value>The export type.</value>
    public Type ExportType
    {
      get
      {
        if (this.exportType == null)
        {
          this.exportType = LoadType(this.ExportTypeName);
        }

        return this.exportType;
      }
    }

    /// <summary>
    /// Gets or sets the export type priority order. Low number means higher priority.
    /// </summary>
    /// <value>The export type priority order.</value>
    public int ExportTypePriorityOrder
    {
      get
      {
        return this.exportTypePriorityOrder;
      }

      set
      {
        this.exportTypePriorityOrder = value;
      }
    }

    /// <summary>
    /// Gets or sets the type of the feature.
    /// </summary>
    /// <value>The type of the feature.</value>
    public Type FeatureType
    {
      get
      {
        return this.featureType;
      }

      set
      {
        this.featureType = value;
      }
    }

    /// <summary>
    /// Returns null for an empty name or any load failure, after logging; callers must handle null.
    /// </summary>
    private static Type LoadType(string typeName)
    {
      if (string.IsNullOrEmpty(typeName))
      {
        Log.Debug("Name of type is not defined");
        return null;
      }

      Type type = null;
      try
      {
        // The name must be assembly-qualified unless the type is in the calling assembly or the
        // core library.
        type = Type.GetType(typeName, true);
      }
      catch (TypeLoadException typeLoadEx)
      {
        Log.Error(string.Format(CultureInfo.InvariantCulture, "Could not load factorycandidate '{0}'!", typeName), typeLoadEx);
      }
      catch (System.IO.IOException ioEx)
      {
        Log.Error(string.Format(CultureInfo.InvariantCulture, "Could not load factorycandidate '{0}'!", typeName), ioEx);
      }
      catch (ArgumentException argEx)
      {
        Log.Error(string.Format(CultureInfo.InvariantCulture, "Could not load factorycandidate '{0}'!", typeName), argEx);
      }
      catch (BadImageFormatException badImgfEx)
      {
        Log.Error(string.Format(CultureInfo.InvariantCulture, "Could not load factorycandidate '{0}'!", typeName), badImgfEx);
      }

      return type;
    }

    /// <summary>
    /// Adds the factory candidate usage.
    /// </summary>
    /// <param name="usage">The usage.</param>
    public void AddFactoryCandidateUsage(FactoryCandidateUsage usage)
    {
      this.usages.Add(usage);
    }

    /// <summary>
    /// Gets a list of FactoryCandidateUsage
    /// </summary>
    /// <value>The usage.</value>
    public IEnumerable<FactoryCandidateUsage> Usages
    {
      get
      {
        return this.usages;
      }
    }
  }
}
