// Stand-in for the PoolManager spawn pool library: it cannot be had here. A working replacement
// that really pools: despawned instances are kept inactive and reused by the next Spawn of
// their prefab.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
	/// <summary>A pool is made on first use of its name.</summary>
	public static readonly PoolTable Pools = new PoolTable();

	public class PoolTable : Dictionary<string, Pool>
	{
		public new Pool this[string name]
		{
			get
			{
				if (!TryGetValue(name, out Pool pool)) Add(name, pool = new Pool());
				return pool;
			}
		}
	}

	public class Pool
	{
		/// <summary>Its active instances, in spawn order.</summary>
		public readonly List<Transform> spawned = new List<Transform>();
		readonly List<Transform> despawned = new List<Transform>();
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

		/// <summary>
		/// Reuses a despawned instance of the prefab or else instantiates one; places it at pos and
		/// rot, activates it and sends OnSpawned to it and its children.
		/// </summary>
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			Transform instance = despawned.Find(t => prefabOf[t] == prefab);
			if (instance != null)
			{
				despawned.Remove(instance);
				instance.position = pos;
				instance.rotation = rot;
			}
			else
			{
				instance = Object.Instantiate(prefab, pos, rot);
				prefabOf[instance] = prefab;
			}
			spawned.Add(instance);
			instance.gameObject.active = true;
			instance.gameObject.BroadcastMessage("OnSpawned");
			return instance;
		}

		/// <summary>Sends OnDespawned, deactivates it and puts it back at the scene's root.</summary>
		public void Despawn(Transform instance)
		{
			if (!spawned.Remove(instance)) return;
			instance.gameObject.BroadcastMessage("OnDespawned");
			instance.gameObject.active = false;
			instance.parent = null;
			despawned.Add(instance);
		}

		public void DespawnAll()
		{
			foreach (Transform instance in spawned.ToArray()) Despawn(instance);
		}
	}
}
