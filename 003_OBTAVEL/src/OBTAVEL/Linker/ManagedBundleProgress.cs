#region Using directives

using UnityEngine;
using UnityEngine.UI;

#endregion

namespace OBTAVEL.Linker
{
    /// <summary>
    /// Bundle loading progress bar with managed messages throw in BundleManager.
    /// </summary>
    [AddComponentMenu("UI/OBTAVEL/Managed Bundle Progress")]
    public class ManagedBundleProgress : OBTAVEL.AssetBundles.BundleLoadingProgress
    {
    }
}
