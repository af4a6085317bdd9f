/*
 * Scene-wide access point to the hint button and progress indicator, exposed through a static
 * Instance set in Awake.
 */
using OBTAVEL;
using UnityEngine;

public class UIHOManager : MonoBehaviour
{
    public static UIHOManager Instance;

    [SerializeField] ReloadingButton _reloadingButton = null;
    [SerializeField] ProgressIndicator _progressIndicator = null;

    private void Awake()
    {
        // The last instance to awake wins. HOLevel reads the indicator through Instance, so this
        // must have awoken before any find completes.
        Instance = this;
    }

    public void ActivateUI(bool enabled)
    {
        _progressIndicator.gameObject.SetActive(enabled);
        _reloadingButton.gameObject.SetActive(enabled);
    }

    public ReloadingButton GetReloadingButton()
    {
        return _reloadingButton;
    }

    public ProgressIndicator GetProgressIndicator()
    {
        return _progressIndicator;
    }
}
