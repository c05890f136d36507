// Stand-in for the object pool extensions asset: real pooling of inactive instances per prefab.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions
{
	static readonly Dictionary<Component, Stack<Component>> pools = new Dictionary<Component, Stack<Component>>();
	static readonly Dictionary<Component, Component> prefabOf = new Dictionary<Component, Component>();

	public static void CreatePool<T>(T prefab) where T : Component
	{
		if (!pools.ContainsKey(prefab)) pools[prefab] = new Stack<Component>();
	}

	/// <summary>Takes a pooled instance, or a new clone, places it and activates it.</summary>
	public static T Spawn<T>(this T prefab, Vector3 position) where T : Component
	{
		Stack<Component> pool;
		T obj = pools.TryGetValue(prefab, out pool) && pool.Count > 0 ? (T)pool.Pop() : Object.Instantiate(prefab);
		if (pool != null) prefabOf[obj] = prefab;
		obj.transform.position = position;
		obj.gameObject.SetActive(true);
		return obj;
	}

	/// <summary>Deactivates a pooled instance back into its pool; one from no pool is destroyed.</summary>
	public static void Recycle<T>(this T obj) where T : Component
	{
		Component prefab;
		if (prefabOf.TryGetValue(obj, out prefab))
		{
			obj.gameObject.SetActive(false);
			pools[prefab].Push(obj);
		}
		else
			Object.Destroy(obj);
	}
}
