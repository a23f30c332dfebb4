namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Services
{
  using Peldevio.ApplicationFramework.Tools.StructuredType.Model;
  using global::Core.Utilities.Assertion;
  using Peldevio.ApplicationFramework.Interfaces;
  using Peldevio.ApplicationFramework.Interfaces.StructuredType;
  using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
  using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Reflection;
  
  /// <summary>
  /// StructuredServiceBase
  /// </summary>
  public abstract class StructuredServiceBase : IStructuredService
  {
    #region Member Variables
    /// <summary>
    /// The m_ name creation service
    /// </summary>
    protected readonly INameCreationService m_NameCreationService;
    #endregion

    #region Construction
    /// <summary>
    /// The structured domain service
    /// </summary>
    /// <param name="nameCreationService">Name creation service</param>
    protected StructuredServiceBase(INameCreationService nameCreationService)
    {
      m_NameCreationService = nameCreationService;
    }
    #endregion

    #region Protected Methods
    /// <summary>
    /// Determines whether is technically valid name the specified name candidate.
    /// </summary>
    /// <param name="nameCandidate">The name candidate.</param>
    /// <returns>
    ///   <c>true</c> if [is technically valid name] [the specified name candidate]; otherwise, <c>false</c>.
    /// </returns>
    protected bool IsTechnicallyValidName(string nameCandidate)
    {
      return m_NameCreationService.IsValidName(nameCandidate);
    }

    /// <summary>
    /// Check if is conflicting structured type root component properties.
    /// </summary>
    /// <param name="nameCandidate">The name candidate.</param>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    protected static bool IsConflictingStructuredTypeRootComponentProperties(string nameCandidate)
    {
      // Case-insensitive under the current culture, so "name" conflicts with a public property
      // called "Name" on StructuredTypeRootComponent.
      return GetStructuredTypeRootComponentProperties().Any(e => string.Equals(e.Name, nameCandidate, StringComparison.CurrentCultureIgnoreCase));
    }

    /// <summary>
    /// Gets the <see cref="StructuredTypeRootComponent"/> properties that are available at runtime. Internal and external (user set) properties
    /// </summary>
    /// <returns>Returns an <see cref="array"/> of <see cref="PropertyInfo"/> objects.</returns>
    protected static PropertyInfo[] GetStructuredTypeRootComponentProperties()
    {
      return _structuredTypeRootComponentProperties.Value;
    }

    /// <summary>
    /// The reflection is done once, on first use, and the array is shared by all callers; callers
    /// must not modify it.
    /// </summary>
    private static readonly Lazy<PropertyInfo[]> 
      _structuredTypeRootComponentProperties = 
          new Lazy<PropertyInfo[]>(() => typeof(StructuredTypeRootComponent).GetProperties(BindingFlags.Instance | BindingFlags.Public));

    /// <summary>
    /// Gets all structured references through inheritance hierarchy.
    /// </summary>
    /// <param name="structuredTypeInfo">The structured type info.</param>
    /// <returns>IEnumerable&lt;IStructuredReference&gt;.</returns>
    protected static IEnumerable<IStructuredReference> GetAllStructuredMembersThroughInheritanceHierarchy(IStructuredTypeInfo structuredTypeInfo)
    {
      // Own members come first and base-type members after, walking the full BaseType chain; the
      // result is lazy, so it reflects the members at enumeration time.
      var termResult =  structuredTypeInfo.Members.OfType<IStructuredReference>();
      if(structuredTypeInfo.BaseType != null)
      {
        termResult = termResult.Concat(GetAllStructuredMembersThroughInheritanceHierarchy(structuredTypeInfo.BaseType));
      }

      return termResult;
    }

    /// <summary>
    /// Gets all primitive references through inheritance hierarchy.
    /// </summary>
    /// <param name="structuredTypeInfo">The structured type info.</param>
    /// <returns>IEnumerable&lt;IPrimitiveReference&gt;.</returns>
    protected static IEnumerable<IPrimitiveReference> GetAllPrimitiveMembersThroughInheritanceHierarchy(IStructuredTypeInfo structuredTypeInfo)
    {
      var termResult = structuredTypeInfo.Members.OfType<IPrimitiveReference>();
      if (structuredTypeInfo.BaseType != null)
      {
        termResult = termResult.Concat(GetAllPrimitiveMembersThroughInheritanceHierarchy(structuredTypeInfo.BaseType));
      }

      return termResult;
    }

    /// <summary>
    /// Gets all members through inheritance hierarchy.
    /// </summary>
    /// <param name="structuredTypeInfo">The structured type info.</param>
    /// <returns>IEnumerable&lt;ITagImportReference&gt;.</returns>
    protected static IEnumerable<ITagImportReference> GetAllMembersThroughInheritanceHierarchy(IStructuredTypeInfo structuredTypeInfo)
    {
      // Same order as the typed variants: own members, then the base chain, with no de-duplication
      // of names that repeat across levels.
      if(structuredTypeInfo.BaseType != null)
      {
        return structuredTypeInfo.Members.Concat(GetAllMembersThroughInheritanceHierarchy(structuredTypeInfo.BaseType));
      }
      return structuredTypeInfo.Members;
    }

    /// <summary>
    /// Creates the reference.
    /// </summary>
    /// <typeparam name="T">Type of the reference behind</typeparam>
    /// <param name="owner">The owner.</param>
    /// <param name="referenceName">Name of the reference.</param>
    /// <param name="typeName">Name of the type.</param>
    /// <returns>
    /// The <see cref="IStructuredTypeReference" />.
    /// </returns>
    protected T CreateReference<T>(IComponent owner, string referenceName, string typeName) where T : StructuredTypeReference
    {
      // The constructor is picked by argument count, so T needs an (IComponent, string, string)
      // constructor when an owner is given and a (string, string) one otherwise; a missing match
      // throws MissingMethodException at runtime.
      if(owner != null)
      {
        return (T)Activator.CreateInstance(typeof(T), owner, referenceName, typeName);
      }
      return (T)Activator.CreateInstance(typeof(T), referenceName, typeName);
    }

    /// <summary>
    /// Creates the reference.
    /// </summary>
    /// <param name="referenceName">Name of the reference.</param>
    /// <param name="typeName">Name of the type.</param>
    /// <returns>
    /// The <see cref="IStructuredTypeReference" />.
    /// </returns>
    protected StructuredTypeReference CreateReference(string referenceName, string typeName)
    {
      return CreateReference<StructuredTypeReference>(null, referenceName, typeName);
    }

    /// <summary>
    /// Generates the a sane and unique name
    /// </summary>
    /// <typeparam name="T">Type of the structure with name, e.g, must implement <see cref="IName"/></typeparam>
    /// <param name="structureWithName">The structure with name.</param>
    /// <param name="nameCandidate">The name candidate.</param>
    /// <param name="suffixSuggestion">The suffix suggestion.</param>
    /// <param name="nameValidInContextPredicate">The name valid in context predicate.</param>
    /// <returns>
    /// The <see cref="string" />.
    /// </returns>
    protected string GenerateSaneAndUniqueName<T>(T structureWithName, string nameCandidate, Func<T, string> suffixSuggestion, Predicate<string> nameValidInContextPredicate)
    {
      // The escalation runs in order: clean the name once, then append the suggested suffix once,
      // then ask for unique names until the predicate accepts one.
      var tryRemovingSuffix = true;
      var nameCleaned = false;
      while (!nameValidInContextPredicate(nameCandidate))
      {
        if (!nameCleaned)
        {
          nameCandidate = m_NameCreationService.GetValidName(nameCandidate);
          nameCleaned = true;
        }
        else if (tryRemovingSuffix)
        {
          nameCandidate += suffixSuggestion(structureWithName);
          tryRemovingSuffix = false;
        }
        else
        {
          // Only the current candidate is passed as the existing name, so each pass produces a
          // name different from that one; the loop ends only when the context predicate accepts a
          // name, with no limit on attempts.
          nameCandidate = m_NameCreationService.CreateUniqueName(nameCandidate, new[] { nameCandidate }, StringComparison.CurrentCulture);
        }
      }

      return nameCandidate;
    }

    /// <summary>
    /// Check if a component with the given name is already part of the container
    /// </summary>
    /// <param name="name">The component name</param>
    /// <param name="container">The container</param>
    /// <returns><code>true</code> if already added, <code>false</code> if not yet added</returns>
    protected bool IsNameAlreadyInContainer(string name, IContainer container)
    {
      // Every component must have a non-null Site, otherwise c.Site.Name throws; the comparison
      // ignores case.
      return container.Components.OfType<IComponent>().Any(c => string.Equals(name, c.Site.Name, StringComparison.CurrentCultureIgnoreCase));
    }

    /// <summary>
    /// A name is valid in a naming context while the context has not yet given it out.
    /// </summary>
    protected static bool IsValidInNamingContext(string nameCandidate, INamingContext namingContext)
    {
      return !namingContext.HasName(nameCandidate);
    }
    #endregion

    #region Explicit Interface Implementations

    IEnumerable<ITagImportReference> IStructuredService.GetAllMembersThroughInheritanceHierarchy(IStructuredTypeInfo structuredTypeInfo)
    {
      return GetAllMembersThroughInheritanceHierarchy(structuredTypeInfo);
    }
    #endregion

  }
}
