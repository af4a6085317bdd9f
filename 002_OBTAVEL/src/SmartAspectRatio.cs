/*
 * On Awake, fits the camera's orthographic size to the screen aspect, then removes itself. The
 * aspect, longer side over shorter rounded to two decimals, is matched against the aspects table;
 * the first entry the screen reaches decides whether the size is kept (Width), fitted fully
 * (Height) or fitted halfway (Half) toward a 16:9 reference.
 */
namespace OBTAVEL {
  using System;
  using UnityEngine;

  [RequireComponent(typeof(Camera))]
  public abstract class SmartAspectRatio : MonoBehaviour {
    public enum IncreaseType {
      Width,
      Half,
      Height
    }

    [Serializable]
    public struct Aspect {
      public int x;
      public int y;
      public IncreaseType type;
      public Aspect(int x, int y, IncreaseType type) {
        this.x = x;
        this.y = y;
        this.type = type;
      }
    }

    /// <summary>
    /// Ordered from widest to narrowest, since Awake takes the first entry whose ratio the screen
    /// reaches.
    /// </summary>
    public Aspect[] aspects = new Aspect[] {
      new Aspect(37, 18, IncreaseType.Half),
      new Aspect(18, 9, IncreaseType.Half),
      new Aspect(16, 9, IncreaseType.Width),
      new Aspect(17, 10, IncreaseType.Height),
      new Aspect(16, 10, IncreaseType.Height),
      new Aspect(3, 2, IncreaseType.Half),
      new Aspect(4, 3, IncreaseType.Half),
    };

    protected void Awake() {
      float height = Screen.height;
      float width = Screen.width;
      float aspect;
      if (height < width) {
        aspect = width / height;
      } else {
        aspect = height / width;
      }
      aspect = Mathf.Round(aspect * 100.0f) / 100.0f;
      // A screen narrower than every entry, e.g. 5:4 at 1.25, keeps Width and its size is
      // unchanged.
      IncreaseType increaseType = IncreaseType.Width;
      for (int i = 0; i < aspects.Length; i++) {
        // Entry ratios are truncated to two decimals; e.g. 16/9 gives 1.77, so a screen rounded to
        // 1.78 passes 37:18 (2.05) and 18:9 (2.0) and picks the 16:9 entry.
        float checkAspect = (int)((float)aspects[i].x / aspects[i].y * 100.0f) / 100.0f;
        if (aspect > checkAspect || Mathf.Approximately(aspect, checkAspect)) {
          increaseType = aspects[i].type;
          break;
        }
      }
      if(increaseType != IncreaseType.Width) {
        float defaultAspect;
        if (height < width) {
          defaultAspect = 16.0f / 9.0f;
        }else {
          defaultAspect = 9.0f / 16.0f;
        }

        Camera _cam = GetComponent<Camera>();
        _cam.orthographicSize = SizeForAspect(_cam.orthographicSize, _cam.aspect, increaseType, defaultAspect);
      }
      // Removes only this component; the camera keeps its new size.
      Destroy(this);
    }

     public static float SizeForAspect(float size, float aspect, IncreaseType type, float defaultAspect) {
      switch (type) {
        case IncreaseType.Height:
          // For Height with size 5, reference 16/9 ≈ 1.778 and camera aspect 1.6, the size becomes
          // 5 × 1.778 / 1.6 ≈ 5.56.
          return size * defaultAspect / aspect;
        case IncreaseType.Half:
          // For Half with the same numbers, the aspect moves halfway to the reference, 1.6 + 0.089
          // = 1.689, giving 5 × 1.778 / 1.689 ≈ 5.26.
          float half_aspect = aspect + (defaultAspect - aspect) * 0.5f;
          return size * defaultAspect / half_aspect;
        default:
          return size;
      }
    }
  }
}
