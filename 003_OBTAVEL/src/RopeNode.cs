/*
 * Caches a rope node's Rigidbody2D and HingeJoint2D in Awake and exposes them read-only, alongside
 * public id and flag fields.
 */
using UnityEngine;

public class RopeNode : MonoBehaviour
{
	public int id;

		public bool isDymanicLink;
		public bool isTile;

		private Rigidbody2D _rigidbody2D;
		public Rigidbody2D Rigidbody2D { get { return _rigidbody2D; } }

		private HingeJoint2D _hingeJoint2D;
		public HingeJoint2D HingeJoint2D { get { return _hingeJoint2D; } }

		private void Awake()
		{
			_rigidbody2D = GetComponent<Rigidbody2D>();
			_hingeJoint2D = GetComponent<HingeJoint2D>();
		}
}
