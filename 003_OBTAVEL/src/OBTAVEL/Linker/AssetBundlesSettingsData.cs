/*
 * A named subclass of BundlesSettingsData that adds no members.
 */
namespace OBTAVEL.Linker {

	public class AssetBundlesSettingsData : OBTAVEL.AssetBundles.BundlesSettingsData { }

}
