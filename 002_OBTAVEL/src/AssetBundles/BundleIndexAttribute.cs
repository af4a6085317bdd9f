using UnityEngine;

namespace OBTAVEL.AssetBundles
{
	// Marks an int field that holds an index into the managed bundles.
	public class BundleIndexAttribute : PropertyAttribute
	{
	}
}
