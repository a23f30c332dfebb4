namespace Peldevio.ApplicationFramework.Tools.Configurations;

public static class ConfigurationUtility
{
	/// <summary>
	/// Path to property appearance resource.
	/// </summary>
	public static string PropertyAppeareanceResourcePath
		{
		get { return MakeResourcePath( "PropertyAppearanceSetting.xaml" ); }
		}

	/// <summary>
	/// Path to property blacklist resource.
	/// </summary>
	public static string PropertyBlacklistResourcePath
		{
		// The general blacklist; the CF, CF8, KeyPanel and PC files below each name a separate
		// resource for their own target.
		get { return MakeResourcePath( "PropertyBlacklist.xml" ); }
		}

	/// <summary>
	/// Path to CF property blacklist resource.
	/// </summary>
	public static string PropertyBlacklistCFResourcePath
		{
		get { return MakeResourcePath( "PropertyBlacklist_Cf.xml" ); }
		}


	/// <summary>
	/// Path to CF8 property blacklist resource.
	/// </summary>
	public static string PropertyBlacklistCF8ResourcePath
		{
		get { return MakeResourcePath( "PropertyBlacklist_Cf8.xml" ); }
		}

	/// <summary>
	/// Path to CF-KeyPanel property blacklist resource.
	/// </summary>
	public static string PropertyBlacklistKeyPanelResourcePath
		{
		get { return MakeResourcePath( "PropertyBlacklist_KeyPanel.xml" ); }
		}

	/// <summary>
	/// Path to PC property blacklist resource.
	/// </summary>
	public static string PropertyBlacklistPCResourcePath
		{
		get { return MakeResourcePath( "PropertyBlacklist_PC.xml" ); }
		}

	/// <summary>
	/// The namespace prefix gives a manifest resource name, so the file has to stay embedded under
	/// this namespace's resources folder or the lookup finds nothing.
	/// </summary>
	private static string MakeResourcePath( string path )
		=> typeof( ConfigurationUtility ).Namespace + ".resources." + path;
	}
