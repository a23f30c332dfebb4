using Microsoft.Management.Infrastructure;

/// <summary>
/// Encapsulates "InvokeMethod" execution on every instance of a class.
/// </summary>
internal sealed class WmiMethodInvoker : ClassQueryBase
{
  /// <summary>
  /// Initializes a new instance of the <see cref="WmiMethodInvoker" /> class.
  /// </summary>
  /// <param name="nameSpace">The name space.</param>
  /// <param name="className">Name of the class.</param>
  public WmiMethodInvoker( string nameSpace, string className )
    : base( nameSpace, className )
  {
  }

  /// <summary>
  /// Invokes the method.
  /// </summary>
  /// <param name="methodName">Name of the method.</param>
  /// <param name="parameters">The parameters.</param>
  /// <returns><code>true</code> if the operation was executed without exceptions; otherwise, <code>false</code>.</returns>
  public bool InvokeMethod( string methodName, params WmiMethodParameter[] parameters )
  {
    if ( ClassExists.Value == false )
    {
      return false;
    }

    using ( var session = CimSession.Create( null ) )
    {
      try
      {
        var queryAll = session.EnumerateInstances( NameSpace, ClassName );
        foreach ( var entry in queryAll )
        {
          var myParams = new CimMethodParametersCollection();
          for ( int i = 0; i < parameters.Length; i++ )
          {
            var parameter = parameters[ i ];

            myParams.Add( CimMethodParameter.Create( parameter.TargetField, parameter.ParamValue, parameter.CimType, parameter.CimFlags ) );
          }
          session.InvokeMethod( entry, methodName, myParams );
        }

        return true;
      }
      catch ( CimException )
      {
        return false;
      }
    }
  }
}
