using Microsoft.Management.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Cim
{
  internal static class CimHelper
  {
    public static DriveType MapMediaTypeToDriveType(string mediaType) => mediaType == null ? DriveType.Unknown : mediaType.ToLower() switch
    {
      "fixed hard disk media" => DriveType.Fixed,
      "removable media" => DriveType.Removable,
      "cd-rom" => DriveType.CDRom,
      "ram disk" => DriveType.Ram,
      "network drive" => DriveType.Network,
      _ => DriveType.Unknown,
    };

    public static bool IsPNPDeviceIdSdCard(string pnpDeviceId) => pnpDeviceId.StartsWith("SD", StringComparison.InvariantCultureIgnoreCase);

    public static bool IsPNPDeviceIdUsb(string pnpDeviceId) => pnpDeviceId.StartsWith("USB", StringComparison.InvariantCultureIgnoreCase);
  }
}

/// <summary>
/// Represents a method parameter using structure.
/// </summary>
internal sealed class WmiMethodParameter
{
  readonly string targetField;

  readonly object paramValue;

  readonly CimType cimType;

  readonly CimFlags cimFlags;

  /// <summary>
  /// Initializes a new instance of the <see cref="WmiMethodParameter" /> class.
  /// </summary>
  /// <param name="targetField">The target field.</param>
  /// <param name="paramValue">The parameter value.</param>
  /// <param name="cimType">Type of the cim.</param>
  /// <param name="cimFlags">The cim flags.</param>
  public WmiMethodParameter(string targetField, object paramValue, CimType cimType, CimFlags cimFlags)
  {
    this.targetField = targetField;
    this.paramValue = paramValue;
    this.cimType = cimType;
    this.cimFlags = cimFlags;
  }

  /// <summary>
  /// Target field name.
  /// </summary>
  public string TargetField => targetField;

  /// <summary>
  /// Paramter value.
  /// </summary>
  public object ParamValue => paramValue;

  /// <summary>
  /// Type of the cim.
  /// </summary>
  public CimType CimType => cimType;

  /// <summary>
  /// The cim flags.
  /// </summary>
  public CimFlags CimFlags => cimFlags;
}

namespace Peldevio.ApplicationFramework.Tools.Cim
{
  /// <summary>
  /// CimQuery class
  /// </summary>
  internal class CimQuery : ClassQueryBase
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CimQuery"/> class.
        /// </summary>
        /// <param name="nameSpace">The name space.</param>
        /// <param name="className">Name of the class.</param>
        public CimQuery( string nameSpace, string className )
          : base( nameSpace, className )
        {
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets the first or default property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public object GetFirstOrDefaultProperty( string propertyName, object defaultValue )
        {
            return GetFirstOrDefaultProperty<object>( propertyName, defaultValue );
        }

        /// <summary>
        /// Gets the first or default property.
        /// </summary>
        /// <typeparam name="T">Type of property</typeparam>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public T GetFirstOrDefaultProperty<T>( string propertyName, T defaultValue = default( T ) )
        {
            // Exit if the class name is not valid
            if ( ClassExists.Value == false )
            {
                return defaultValue;
            }

            try
            {
                var querySingle = GetFirstOrDefaultInstance();

                if ( querySingle == null )
                {
                    return defaultValue;
                }

                using ( querySingle )
                {
                    return ( T )querySingle.CimInstanceProperties[ propertyName ].Value;
                }
            }
            catch ( CimException )
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the property at "index" entry.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public object GetAt( int index, string propertyName, object defaultValue = null )
        {
            return GetAt<object>( index, propertyName, defaultValue );
        }

        /// <summary>
        /// Gets the property at "index" entry.
        /// </summary>
        /// <typeparam name="T">Type of property</typeparam>
        /// <param name="index">The index.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public T GetAt<T>( int index, string propertyName, T defaultValue = default( T ) )
        {
            // Exit if the class name is not valid
            if ( ClassExists.Value == false )
            {
                return defaultValue;
            }
            try
            {
                var allInstances = GetAllInstances();
                return index < 0 || index >= allInstances.Length ?
                  defaultValue :
                  ( T )allInstances[ index ].CimInstanceProperties[ propertyName ].Value;
            }
            catch ( CimException )
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the last entry property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public object GetLast( string propertyName, object defaultValue = null )
        {
            return GetLast<object>( propertyName, defaultValue );
        }

        /// <summary>
        /// Gets the last entry property.
        /// </summary>
        /// <typeparam name="T">Type of property</typeparam>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        T GetLast<T>( string propertyName, T defaultValue = default( T ) )
        {
            // Exit if the class name is not valid
            if ( ClassExists.Value == false )
            {
                return defaultValue;
            }
            try
            {
                using ( var session = CimSession.Create( null ) )
                {
                    var queryAll = session.EnumerateInstances( NameSpace, ClassName );

                    var allInstances = queryAll.ToArray();

                    if ( allInstances.Length == 0 )
                    {
                        return defaultValue;
                    }

                    return ( T )allInstances[ allInstances.Length - 1 ].CimInstanceProperties[ propertyName ].Value;
                }
            }
            catch ( CimException )
            {
                return defaultValue;
            }
        }
        #endregion
    }
}

/// <summary>
/// Base class for queries.
/// </summary>
abstract class QueryBase
{
  readonly string nameSpace;

  /// <summary>
  /// Initializes a new instance of the <see cref="QueryBase" /> class.
  /// </summary>
  /// <param name="nameSpace">The name space.</param>
  protected QueryBase( string nameSpace )
  {
    this.nameSpace = nameSpace;
  }

  /// <summary>
  /// Gets the name space.
  /// </summary>
  protected string NameSpace => nameSpace;

  /// <summary>
  /// Gets all instances.
  /// </summary>
  /// <param name="session">The session.</param>
  /// <param name="className">Name of the class.</param>
  /// <returns></returns>
  internal IEnumerable<CimInstance> GetAllInstances( CimSession session, string className ) => session?.QueryInstances( NameSpace, "WQL", className ) ?? Array.Empty<CimInstance>();
}

/// <summary>
/// Base class for queries on a single class.
/// </summary>
internal class ClassQueryBase : QueryBase
{
  readonly Lazy<bool> classExists;

  readonly string className;

  /// <summary>
  /// Initializes a new instance of the <see cref="ClassQueryBase" /> class.
  /// </summary>
  /// <param name="nameSpace">The name space.</param>
  /// <param name="className">Name of the class.</param>
  public ClassQueryBase( string nameSpace, string className )
    : base( nameSpace )
  {
    this.className = className;
    classExists = new Lazy<bool>( CheckClassExists );
  }

  /// <summary>
  /// Gets whether the class exists in the name space.
  /// </summary>
  protected Lazy<bool> ClassExists => classExists;

  /// <summary>
  /// Gets the name of the class.
  /// </summary>
  protected string ClassName => className;

  /// <summary>
  /// Gets all instances of the class.
  /// </summary>
  protected CimInstance[] GetAllInstances()
  {
    using ( var session = CimSession.Create( null ) )
    {
      return EnumerateInstances( session ).ToArray();
    }
  }

  /// <summary>
  /// Gets the first instance of the class, or null if there is none.
  /// </summary>
  protected CimInstance GetFirstOrDefaultInstance()
  {
    using ( var session = CimSession.Create( null ) )
    {
      return EnumerateInstances( session ).FirstOrDefault();
    }
  }

  /// <summary>
  /// Gets whether the class has any instances.
  /// </summary>
  protected bool HasInstances()
  {
    using ( var session = CimSession.Create( null ) )
    {
      return EnumerateInstances( session ).Any();
    }
  }

  /// <summary>
  /// Checks whether the class exists in the name space.
  /// </summary>
  protected bool CheckClassExists()
  {
    try
    {
      using ( var session = CimSession.Create( null ) )
      {
        using ( session.GetClass( NameSpace, ClassName ) )
        {
          return true;
        }
      }
    }
    catch ( CimException )
    {
      return false;
    }
  }

  IEnumerable<CimInstance> EnumerateInstances( CimSession session ) => session.EnumerateInstances( NameSpace, ClassName );
}
