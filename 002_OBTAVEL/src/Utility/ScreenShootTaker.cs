/*
 * Captures screenshots on hotkeys, either once at the current resolution or as a series at several
 * preset resolutions. The resized hotkey comes from settings and starts a coroutine that signals
 * OnScreenShutter, switches the window to each preset in turn, swapping width and height for
 * portrait screens, captures a PNG at the preset's scale and restores the original resolution and
 * full-screen state. canGetShot blocks a new series while one runs; the optional second hotkey
 * captures at once with no resizing.
 */
namespace OBTAVEL.Utility {
	using System;
  using System.Collections;
  using UnityEngine;

  [Serializable]
  public struct ScreenResolution {
    public int width;
    public int height;
    /// <summary>
    /// Multiplier passed to the capture, so the saved image is width and height times scale; e.g.
    /// 1104x621 at 2 saves 2208x1242.
    /// </summary>
    public int scale;

    public ScreenResolution(int width, int height, int scale) {
      this.width = width;
      this.height = height;
      this.scale = scale;
    }

    // Name suffix
    public string ToString(bool isHorizontal) {
      if(isHorizontal) {
        // The suffix shows the saved pixel size, swapped for portrait, e.g. (2208x1242) or
        // (1242x2208).
        return string.Format("({0}x{1})", width*scale, height*scale);
      }else {
        return string.Format("({0}x{1})", height*scale, width*scale);
      }
    }

    public bool SetScreen(float screenAspect, bool isHorizontal, bool lock_aspects) {
      int _width = isHorizontal ? width : height;
      int _height = isHorizontal ? height : width;
      // With aspect locking, a preset more than 0.1 off the screen aspect is skipped; e.g. on a
      // 16:9 screen (1.78), 1366x1024 (1.33) is rejected.
      if(lock_aspects) {
        float new_aspect = (float)_width / _height;
        if (Math.Abs(new_aspect - screenAspect) > 0.1f) {
          Debug.LogWarning("The current aspect ratio["+screenAspect+"] is too different from the required ("+_width+"x"+_height+")["+new_aspect+"]");
          return false;
        }
      }
      // Always windowed; the series restores the full-screen state at its end.
      Screen.SetResolution(_width, _height, false);
      return true;
    }
  }

  public class ScreenShootTaker {
    public const string editorHotkeyPref = "ScreenShotDefaultKey";
    public ScreenResolution[] resolutions = new ScreenResolution[] {
      new ScreenResolution(1280, 720, 1),
      new ScreenResolution(1104, 621, 2),
      new ScreenResolution(1366, 1024, 2)
    };

    public Action<bool> OnScreenShutter;

    bool lockingAspects;
    bool canGetShot = true;

    KeyCode resizedCaptureHotkey;
    KeyCode defaultCaptureHotkey;

    // Soft encapsulation.
    // Hold generic settings in CustomSettings and user hotkey for developer tools in editor pref
    // and give to other code part single object ScreenShootTaker already configured.
    internal ScreenShootTaker() { }

    public ScreenShootTaker(KeyCode notResizedCapture = KeyCode.None) {
      resizedCaptureHotkey = OBTAVELSettings.settings.resized_capture_hotkey;
      // KeyListener passes the pressed key back, so each handler checks the key it was given.
      KeyListener.AddKey(resizedCaptureHotkey , TakeScreenShot);
      lockingAspects = OBTAVELSettings.settings.locking_capture_aspects;
      if(notResizedCapture != KeyCode.None) {
        defaultCaptureHotkey = notResizedCapture;
        KeyListener.AddKey(notResizedCapture, TakeDefaultCreenShot);
      }
    }

    public void TakeScreenShot(KeyCode key) {
      // Presses during a running series are ignored.
      if(key == resizedCaptureHotkey && canGetShot) {
        canGetShot = false;
        CoroutineHandler.Start(ScreenCaptureAction());
      }
    }

    void TakeDefaultCreenShot(KeyCode key) {
      if(key == defaultCaptureHotkey) {
        string shotName = "Sccreenshot_" + DateTime.Now.ToString("HH-mm-ss");
        Debug.Log("Screen shot taken: " + shotName);
        // Appends the current screen size so the name follows the same pattern as the resized
        // shots.
        string defaultScreenShot = shotName + string.Format("({0}x{1})", Screen.width, Screen.height) + ".png";
        ApplyScreenshot(defaultScreenShot, 1);
      }
    }

    IEnumerator ScreenCaptureAction() {
      string shotName = "Sccreenshot_" + DateTime.Now.ToString("HH-mm-ss");
      Debug.Log("Screen shot taken: " + shotName);
      if(OnScreenShutter != null) OnScreenShutter(true);

      ScreenResolution defaultResolution = new ScreenResolution(Screen.width, Screen.height, 1);
      bool defaultFullScreen = Screen.fullScreen;
      // Aspect and orientation are read before any resize and reused for every preset.
      float defaultAspect = (float)Screen.width / Screen.height;
      bool isHorizontal = defaultAspect > 1;
      // Frame-end waits separate each resize from its capture and each capture from the next
      // resize.
      yield return new WaitForEndOfFrame();
      for (int i = 0; i < resolutions.Length; i++) {
        if(resolutions[i].SetScreen(defaultAspect, isHorizontal, lockingAspects)) {
          string resolshot = shotName + resolutions[i].ToString(isHorizontal) + ".png";
          yield return new WaitForEndOfFrame();
          ApplyScreenshot(resolshot, resolutions[i].scale);
          yield return new WaitForEndOfFrame();
        }
      }
      // Restores the size and full-screen flag recorded at the start, then allows the next series.
      Screen.SetResolution(defaultResolution.width, defaultResolution.height, defaultFullScreen);
      if(OnScreenShutter != null) OnScreenShutter(false);
      canGetShot = true;
    }

    void ApplyScreenshot(string name, int scale) {
      ScreenCapture.CaptureScreenshot(name, scale);
    }
  }
}
