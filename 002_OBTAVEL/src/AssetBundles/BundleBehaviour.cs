/*
 * Empty abstract MonoBehaviour base with no members of its own.
 */
using UnityEngine;

namespace OBTAVEL.AssetBundles {
	public abstract class BundleBehaviour : MonoBehaviour {
	}
}
