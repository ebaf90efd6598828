using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.ObjectPooling
{
	/// <summary>
	/// Pools instances of component prefabs: CreatePool makes a stock of inactive copies, Spawn hands
	/// one out active (making a new copy when the stock is empty), RecycleAll takes every handed-out
	/// copy back. Pooled copies wait, inactive, under one "ObjectPool" object. Copies destroyed with
	/// their scene are dropped from the pool.
	/// </summary>
	public static class ObjectPool
	{
		private class Pool
		{
			public readonly List<Component> pooled = new List<Component>();
			public readonly List<Component> spawned = new List<Component>();
		}

		private static readonly Dictionary<Component, Pool> s_pools = new Dictionary<Component, Pool>();
		private static Transform s_root;

		private static Transform Root
		{
			get
			{
				if (s_root == null)
				{
					GameObject root = new GameObject("ObjectPool");
					root.SetActive(false);
					s_root = root.transform;
				}
				return s_root;
			}
		}

		private static Pool GetPool(Component prefab)
		{
			Pool pool;
			if (!s_pools.TryGetValue(prefab, out pool))
			{
				pool = new Pool();
				s_pools.Add(prefab, pool);
			}
			pool.pooled.RemoveAll(c => c == null);
			pool.spawned.RemoveAll(c => c == null);
			return pool;
		}

		public static void CreatePool<T>(this T prefab, int initialPoolSize) where T : Component
		{
			Pool pool = GetPool(prefab);
			while (pool.pooled.Count < initialPoolSize)
			{
				T copy = Object.Instantiate(prefab, Root, false);
				copy.name = prefab.name;
				pool.pooled.Add(copy);
			}
		}

		public static T Spawn<T>(this T prefab) where T : Component
		{
			Pool pool = GetPool(prefab);
			T copy;
			if (pool.pooled.Count > 0)
			{
				copy = (T)pool.pooled[pool.pooled.Count - 1];
				pool.pooled.RemoveAt(pool.pooled.Count - 1);
			}
			else
			{
				copy = Object.Instantiate(prefab, Root, false);
				copy.name = prefab.name;
			}

			copy.transform.SetParent(null, false);
			copy.gameObject.SetActive(true);
			pool.spawned.Add(copy);
			return copy;
		}

		public static List<T> GetSpawned<T>(this T prefab) where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component copy in GetPool(prefab).spawned)
			{
				list.Add((T)copy);
			}
			return list;
		}

		public static void RecycleAll<T>(this T prefab) where T : Component
		{
			Pool pool = GetPool(prefab);
			foreach (Component copy in pool.spawned)
			{
				copy.gameObject.SetActive(false);
				copy.transform.SetParent(Root, false);
				pool.pooled.Add(copy);
			}
			pool.spawned.Clear();
		}
	}
}
