/*
 * An empty abstract MonoBehaviour base; its subclasses supply all behaviour.
 */
namespace OBTAVEL {
  using UnityEngine;

  public abstract class Alignment : MonoBehaviour {}
}
