/*
 * Shows help for a topic or opens one of three fixed guides.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
	public interface IHelpSystemService
	{
		void ShowHelp(string topic);
		void ShowUserGuide();
		void ShowProjectUpgradeGuide();
		void ShowDnvSecurityRecommendations();
	}
}
