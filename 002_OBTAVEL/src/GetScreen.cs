/*
 * Gives screen edges and points in world units from the main orthographic camera; right is
 * half-height times aspect, for example 5 × 1.6 = 8.
 */
namespace OBTAVEL {
  using UnityEngine;

  public static class GetScreen {
    public static float left { get { return -right; } }

    public static float right { get { return Camera.main.orthographicSize * Camera.main.aspect; } }

    public static Vector3 ScreenToWorldPoint(Vector3 position) {
      Vector3 world = Camera.main.ScreenToWorldPoint(position);
      world.z = 0f;
      return world;
    }
  }
}
