// Stand-in for the Unity engine's physics (colliders, raycasts, trigger messages, layers): Unity
// cannot be had here. Boxes and spheres are tested as world-space boxes and spheres; there are no
// rigid bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		/// <summary>
		/// Only these four layer names are known, and any other name gives -1; Unity reads the
		/// layer names set in the project instead.
		/// </summary>
		static readonly string[] names = { "Default", "Land", "Enemy", "PlayerAttack" };
		static readonly int[] layers = { 0, 8, 9, 10 };

		public static int NameToLayer(string layerName)
		{
			int i = Array.IndexOf(names, layerName);
			return i < 0 ? -1 : layers[i];
		}

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform => collider?.transform;
	}

	public abstract class Collider : Behaviour
	{
		public bool isTrigger;

		internal abstract void WorldShape(out Vector3 min, out Vector3 max, out float radius);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		/// <summary>The world box around the collider's corners.</summary>
		internal override void WorldShape(out Vector3 min, out Vector3 max, out float radius)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			// A rotated box becomes the axis-aligned world box around its eight corners, so it is
			// tested larger than it is; Unity tests the rotated box itself.
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 p = transform.TransformPoint(corner);
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			radius = -1f;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		/// <summary>min = max = the world centre.</summary>
		internal override void WorldShape(out Vector3 min, out Vector3 max, out float r)
		{
			min = max = transform.TransformPoint(center);
			Vector3 s = transform.lossyScale;
			r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
		}
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Live()
		{
			List<Collider> live = new List<Collider>();
			foreach (Component c in Engine.components)
				if (c is Collider col && col.enabled && col.go.activeCached) live.Add(col);
			return live;
		}

		/// <summary>The nearest enabled collider on a layer in the mask. A ray that starts inside a shape does not hit it.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = float.MaxValue;
			foreach (Collider col in Live())
			{
				if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
				col.WorldShape(out Vector3 min, out Vector3 max, out float r);
				float t = r < 0 ? RayBox(origin, d, min, max) : RaySphere(origin, d, min, r);
				if (t >= 0 && t <= distance && t < best)
				{
					best = t;
					hitInfo = new RaycastHit { point = origin + d * t, distance = t, collider = col };
				}
			}
			return hitInfo.collider != null;
		}

		static float RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
		{
			float near = float.MinValue, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i]) return -1;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far && near >= 0 ? near : -1;
		}

		static float RaySphere(Vector3 o, Vector3 d, Vector3 c, float r)
		{
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), q = Vector3.Dot(oc, oc) - r * r;
			if (q <= 0) return -1;
			float disc = b * b - q;
			return disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
		}

		static bool Overlap(Collider a, Collider b)
		{
			a.WorldShape(out Vector3 amin, out Vector3 amax, out float ar);
			b.WorldShape(out Vector3 bmin, out Vector3 bmax, out float br);
			if (ar < 0 && br < 0)
				return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
			if (ar >= 0 && br >= 0) return (amin - bmin).magnitude <= ar + br;
			if (ar >= 0) { Vector3 t = amin; amin = bmin; amax = bmax; bmin = t; br = ar; }
			Vector3 closest = new Vector3(Math.Clamp(bmin.x, amin.x, amax.x), Math.Clamp(bmin.y, amin.y, amax.y), Math.Clamp(bmin.z, amin.z, amax.z));
			return (closest - bmin).magnitude <= br;
		}

		/// <summary>
		/// After a fixed step: each overlapping pair with a trigger gets OnTriggerEnter on its first
		/// step and OnTriggerStay after, sent to the scripts of both objects.
		/// </summary>
		internal static void Step()
		{
			List<Collider> live = Live();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
					if ((live[i].isTrigger || live[j].isTrigger) && Overlap(live[i], live[j])) now.Add((live[i], live[j]));
			foreach ((Collider a, Collider b) in now)
			{
				string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
				if (!a.enabled || !b.enabled || !a.go.activeCached || !b.go.activeCached) continue;
				a.gameObject.SendMessage(message, b);
				if (!a.enabled || !b.enabled || !a.go.activeCached || !b.go.activeCached) continue;
				b.gameObject.SendMessage(message, a);
			}
			// A pair that stops overlapping is dropped with no OnTriggerExit, and neither object
			// needs a rigidbody; Unity sends OnTriggerExit and needs a rigidbody on one of the
			// two.
			touching.Clear();
			touching.UnionWith(now);
		}
	}
}
