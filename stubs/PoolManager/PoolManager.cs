// Stand-in for PoolManager (Path-o-logical Games, Asset Store), in the global namespace as the game
// uses it: named pools (SpawnPool components) holding prefabs by name. Spawn reuses a despawned
// instance of the prefab or instantiates one, puts it under the pool's object, activates it and
// sends OnSpawned; Despawn sends OnDespawned and deactivates it. play/ builds the pools with the
// stand-in-only SpawnPool.Create and AddPrefab, as the scene's inspector settings would.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
	public static readonly PoolsDict Pools = new PoolsDict();
}

public class PoolsDict
{
	readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

	public SpawnPool this[string poolName]
	{
		get
		{
			SpawnPool pool;
			if (!pools.TryGetValue(poolName, out pool) || pool == null)
				throw new KeyNotFoundException("PoolManager: no pool named " + poolName);
			return pool;
		}
	}

	internal void Add(SpawnPool pool) { pools[pool.poolName] = pool; }
}

public class PrefabsDict
{
	readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

	public Transform this[string prefabName]
	{
		get
		{
			Transform prefab;
			if (!prefabs.TryGetValue(prefabName, out prefab))
				throw new KeyNotFoundException("PoolManager: no prefab named " + prefabName);
			return prefab;
		}
	}

	internal void Add(Transform prefab) { prefabs[prefab.name] = prefab; }
}

public class SpawnPool : MonoBehaviour
{
	public string poolName = "";
	public readonly PrefabsDict prefabs = new PrefabsDict();

	readonly List<Transform> spawned = new List<Transform>();
	readonly Dictionary<Transform, List<Transform>> idle = new Dictionary<Transform, List<Transform>>();
	readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

	// Stand-in only: adds a pool named poolName on host. A live pool is PoolManager.Pools[poolName]
	// at once; one in a prefab becomes it when its copy wakes (Awake), as PoolManager's pools do.
	public static SpawnPool Create(string poolName, GameObject host)
	{
		SpawnPool pool = host.AddComponent<SpawnPool>();
		pool.poolName = poolName;
		if (host.live) PoolManager.Pools.Add(pool);
		return pool;
	}

	void Awake()
	{
		if (poolName.Length > 0) PoolManager.Pools.Add(this);
	}

	// Stand-in only: makes prefab this pool's prefabs[prefab.name].
	public void AddPrefab(Transform prefab) { prefabs.Add(prefab); }

	public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
	{
		Transform inst = null;
		List<Transform> free;
		if (idle.TryGetValue(prefab, out free))
			while (inst == null && free.Count > 0) { inst = free[free.Count - 1]; free.RemoveAt(free.Count - 1); }
		if (inst == null)
		{
			inst = (Transform)Object.Instantiate(prefab, pos, rot);
			inst.name = prefab.name;
			prefabOf[inst] = prefab;
		}
		inst.parent = transform;
		inst.position = pos;
		inst.rotation = rot;
		spawned.Add(inst);
		inst.gameObject.SetActive(true);
		inst.gameObject.BroadcastMessage("OnSpawned");
		return inst;
	}

	public void Despawn(Transform inst)
	{
		if (inst == null || !spawned.Remove(inst))
		{
			Debug.LogError("SpawnPool " + poolName + ": " + (inst == null ? "null" : inst.name) + " is not spawned here");
			return;
		}
		inst.gameObject.BroadcastMessage("OnDespawned");
		inst.parent = transform;
		inst.gameObject.SetActive(false);
		List<Transform> free;
		if (!idle.TryGetValue(prefabOf[inst], out free)) idle[prefabOf[inst]] = free = new List<Transform>();
		free.Add(inst);
	}

	public void DespawnAll()
	{
		foreach (Transform inst in spawned.ToArray())
			if (inst != null) Despawn(inst);
		spawned.Clear();
	}

	public bool IsSpawned(Transform inst) { return inst != null && spawned.Contains(inst); }
}
