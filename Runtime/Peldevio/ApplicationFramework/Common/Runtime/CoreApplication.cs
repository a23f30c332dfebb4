using System;
using System.IO;
using System.Reflection;
using Core.Api.Application;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Convert=System.Convert;

namespace Peldevio.ApplicationFramework.Common.Runtime
{
  /// <summary>
  /// This class allows you to get information about the application that has been 
  /// loaded in the current runtime.
  /// </summary>
  public sealed class CoreApplication : ICoreApplication
  {
    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    /// <param name="isSimulatedCe">Boolean, to specify if simulated mode or not.</param>
    /// <param name="hostingApplication">The name of the host application.</param>
    public CoreApplication(bool isSimulatedCe, string hostingApplication)
    {
      Assert.IsNotNull(hostingApplication, "hostingApplication is null");
      _IsSimulated = isSimulatedCe;
      _HostingApplication = hostingApplication;
    }

    /// <summary>
    /// Creates a new instance of this class for the program that is running: the host application is the
    /// file name of its executable.
    /// </summary>
    /// <param name="isSimulatedCe">Boolean, to specify if simulated mode or not.</param>
    public CoreApplication(bool isSimulatedCe)
      : this(isSimulatedCe, Path.GetFileName(HostAssembly.Location))
    {
    }

    /// <summary>
    /// The program's executable, or this assembly where there is none (e.g. when loaded by a test host).
    /// </summary>
    private static Assembly HostAssembly
    {
      get { return Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly(); }
    }

    const string cSystemWindowsFormsApplicationType= "System.Windows.Forms.Application, System.Windows.Forms, " +
                                                          "Version=2.0.0.0, Culture=neutral, " +
                                                          "PublicKeyToken=b77a5c561934e089";

    public string StartupPath
    {
      get
      {
        Type applicationType = Type.GetType(cSystemWindowsFormsApplicationType);

        if (applicationType != null)
        {
          MethodInfo applicationType_GetStartupPath = applicationType.GetMethod("GetStartupPath");

          if (applicationType_GetStartupPath != null)
          {
            try
            {
              return applicationType_GetStartupPath.Invoke(null, null) as string;
            }
            catch(Exception ex)
            {
              _Log.Error("Could not get startup path using System.Windows.Forms.Application", ex);
            }
          }
        }

        // not the most reliable, but a last resort: the folder of the executable
        return Path.GetDirectoryName(HostAssembly.ManifestModule.FullyQualifiedName);
      }
    }

    public string HostingApplication
    {
      get { return _HostingApplication; }
    }

    public bool IsInSimulationMode
    {
      get{ return _IsSimulated; }
    }

    public int BrandId
    {
      get{ return _BrandId; }
    }

    public string BrandName
    {
      get { return "The Earth"; }
    }

    private static readonly log4net.ILog _Log = log4net.LogManager.GetLogger(typeof(CoreApplication));

    readonly string _HostingApplication;
    readonly bool _IsSimulated;
    readonly int _BrandId = Convert.ToInt32(ProductBrand.Proficy);

  }
}
