/*
 * Mirrors one managed bundle's load progress into an optional fill image and an optional
 * percentage text, polling it every frame. Awake picks the bundle by its inspector index, or
 * destroys the component when asset bundles are not allowed. When progress reaches 1, the
 * overridable OnDone hook is queued for the next frame.
 */
using OBTAVEL.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL.AssetBundles
{
    public abstract class BundleLoadingProgress : BundleBehaviour
    {
        [BundleIndexAttribute]
        public int bundle;

        [Header("Image and Text can be empty.")]
        public Image progress;
        public Text percent;

        ManagedBundle managedBundle;
        float lastValue;

        protected void Awake()
        {
            if (EditorOBTAVELSettings.AllowedAssetBundles())
                managedBundle = BundlesManager.GetBundle(bundle);
            else
                Destroy(this);
        }

        protected void Update()
        {
            var value = managedBundle.progress;
            // lastValue starts at 0, so a bundle still at 0 draws nothing until its progress first
            // changes.
            if (lastValue == value)
                return;

            if (progress)
                progress.fillAmount = value;

            if (percent)
            {
                // At completion the text becomes a single space, which blanks the label. Otherwise
                // the value is truncated, for example 0.456 shows "45%".
                if (value == 1)
                    percent.text = " ";
                else
                    percent.text = ((int)(value * 100)).ToString() + "%";
            }

            // Once 1 is stored in lastValue, the early return stops OnDone from being queued again
            // unless the progress falls below 1 first.
            if (value == 1)
                NextFrameCall.Add(OnDone);

            lastValue = value;
        }

        protected virtual void OnDone()
        {
        }
    }
}
