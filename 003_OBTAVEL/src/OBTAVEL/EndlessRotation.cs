/*
 * Spins the object by a fixed Euler step each frame, cached as a quaternion that is rebuilt
 * whenever speed is set.
 */
namespace OBTAVEL {
	using UnityEngine;

	[AddComponentMenu("OBTAVEL Utile/Endless Rotation")]
	public class EndlessRotation : MonoBehaviour {

		[SerializeField]
		private Vector3 current_speed = Vector3.forward;
		private Quaternion rotate_per_frame;
		
		void Awake() {
			speed = current_speed;
		}

		//------------------------------------------------------------------
		void Update() {
			// Rotation is per frame, not per second: speed (0,0,1) turns one degree about Z each
			// frame, which is 60 degrees a second at 60 fps.
			transform.localRotation *= rotate_per_frame;
		}

		//------------------------------------------------------------------
		public Vector3 speed {
			set {
				current_speed = value;
				rotate_per_frame = Quaternion.Euler(current_speed);
			}

			get {
				return current_speed;
			}
		}
	}
}
