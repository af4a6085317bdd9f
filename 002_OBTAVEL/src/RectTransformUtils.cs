/*
 * Moves a RectTransform's pivot to its center without moving it on screen.
 */
namespace OBTAVEL {
	using UnityEngine;

  public static class RectTransformUtils {

    public static void CenterPivot(this RectTransform rt) {
      Vector2 cur_pivot = rt.pivot;
      Vector2 centered_pivot = Vector2.one * 0.5f;
      rt.pivot = centered_pivot;
      Vector2 anchor_dif = centered_pivot - cur_pivot;
      // The offset is pivot change times size times scale per axis; e.g. pivot (0,0) to (0.5,0.5)
      // with size 100x40 and scale 1 shifts the position by (50,20).
      rt.anchoredPosition += MultiplyV2(new Vector2[] { anchor_dif, rt.sizeDelta, rt.localScale });
    }

    public static Vector2 MultiplyV2(Vector2[] items) {
      // An empty or null array yields (1,1).
      Vector2 memory = Vector2.one;
      if(items != null) {
        for(int i = 0; i < items.Length; ++i) {
          memory.x *= items[i].x;
          memory.y *= items[i].y;
        }
      }
      return memory;
    }
  }
}
