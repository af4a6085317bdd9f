// Stand-in for UnityEngine: renderers (sorting, colour, world bounds), LineRenderer points, ParticleSystem and Gizmos; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Sorting layer ids in the order the names were first met; "Default" is 0.
		internal static readonly List<string> layers = new List<string> { "Default" };
		/// <summary>
		/// An unknown name becomes a new layer above all those met before, whereas Unity's sorting
		/// layers and their order come from the project settings.
		/// </summary>
		internal static int LayerValue(string name) { int i = layers.IndexOf(name ?? "Default"); if (i < 0) { layers.Add(name); i = layers.Count - 1; } return i; }
		internal static Bounds Around(IEnumerable<Vector3> points)
		{
			var l = points.ToList();
			Vector3 mn = l[0], mx = l[0];
			foreach (var p in l) { mn = new Vector3(Mathf.Min(mn.x, p.x), Mathf.Min(mn.y, p.y), Mathf.Min(mn.z, p.z)); mx = new Vector3(Mathf.Max(mx.x, p.x), Mathf.Max(mx.y, p.y), Mathf.Max(mx.z, p.z)); }
			return new Bounds((mn + mx) / 2f, mx - mn);
		}

		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public int sortingLayerID { get => LayerValue(sortingLayerName); set => sortingLayerName = value >= 0 && value < layers.Count ? layers[value] : "Default"; }
		// Local box of the drawn thing; a unit square when there is nothing to size it from.
		internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
		public virtual Bounds bounds
		{
			get
			{
				var l = LocalBounds; var mn = l.min; var mx = l.max;
				return Around(from x in new[] { mn.x, mx.x } from y in new[] { mn.y, mx.y } from z in new[] { mn.z, mx.z } select transform.TransformPoint(new Vector3(x, y, z)));
			}
		}
	}

	/// <summary>
	/// MeshRenderer has no mesh here, so its bounds are the base's unit square; Unity takes them
	/// from the mesh.
	/// </summary>
	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
		internal override Bounds LocalBounds => sprite != null ? sprite.bounds : base.LocalBounds;
	}

	public class LineRenderer : Renderer
	{
		internal List<Vector3> points = new List<Vector3>();
		public Color startColor = Color.white, endColor = Color.white;
		public bool useWorldSpace = true;
		public int positionCount { get => points.Count; set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); } }
		[Obsolete] public void SetVertexCount(int count) => positionCount = count;
		public void SetPosition(int index, Vector3 position) => points[index] = position;
		public override Bounds bounds
		{
			get
			{
				if (points.Count == 0) return new Bounds(transform.position, Vector3.zero);
				return Around(points.Select(p => useWorldSpace ? p : transform.TransformPoint(p)));
			}
		}
	}

	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			readonly ParticleSystem ps;
			internal MainModule(ParticleSystem ps) { this.ps = ps; }
			public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
			public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
			public bool playOnAwake { get => ps.m_PlayOnAwake; set => ps.m_PlayOnAwake = value; }
		}

		internal float m_Duration = 5f;
		internal bool m_Loop = true, m_PlayOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] float start;
		public MainModule main => new MainModule(this);
		// A looping system plays until stopped; another for its duration.
		public bool isPlaying => playing && (m_Loop || Time.time - start < m_Duration);

		void OnEnable() { if (m_PlayOnAwake && !playing) Play(false); }
		IEnumerable<ParticleSystem> Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		public void Play(bool withChildren = true) { foreach (var p in Tree(withChildren)) if (!p.isPlaying) { p.start = Time.time; p.playing = true; } }
		public void Stop(bool withChildren = true) { foreach (var p in Tree(withChildren)) p.playing = false; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		/// <summary>
		/// Draws nothing, whereas Unity draws the sphere in the Scene view.
		/// </summary>
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
