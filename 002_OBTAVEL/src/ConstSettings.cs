/*
 * Holds the app alias and the package name. GetApplicationMarketURL appends the package name to a
 * market scheme link for the store page.
 */
namespace OBTAVEL
{
	// Fixed facts about the application.
	public static class ConstSettings
	{
		const string application_alias = "ScoutCamp";
		const string package_name = "com.example.scoutcamp";

		public static string GetApplicationAlias()
		{
			return application_alias;
		}

		public static string GetApplicationMarketURL()
		{
			return "market://details?id=" + package_name;
		}
	}
}
