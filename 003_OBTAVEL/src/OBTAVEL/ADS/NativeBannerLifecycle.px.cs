/*
 * Declares a banner lifecycle type that adds nothing to its native banner base class.
 */
using UnityEngine;
using OBTAVEL.Extensions;
using OBTAVEL.ADS.Core;

namespace OBTAVEL.ADS
{
    public class NativeBannerLifecycle: NativeBannerAdLifecycle
    {
    }
}
