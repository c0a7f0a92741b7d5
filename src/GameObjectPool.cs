using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of one template kept under a parent object for reuse. GetObj hands out an idle copy,
/// making growBy more when none is left; ReleaseObj takes one back; WipePool destroys them all.
/// With hideIdle, idle copies are inactive and handed out active.
/// </summary>
public class GameObjectPool
{
	/// <summary>
	/// A behaviour on a pooled copy; Fini runs when the pool is wiped.
	/// </summary>
	public class PoolObj : MonoBehaviour
	{
		public virtual void Fini()
		{
		}
	}

	private GameObject parent;
	private GameObject template;
	private int growBy;
	private bool hideIdle;
	private List<GameObject> all = new List<GameObject>();
	private Stack<GameObject> idle = new Stack<GameObject>();

	public GameObjectPool(GameObject parent, GameObject template, int size, int growBy, bool hideIdle)
	{
		this.parent = parent;
		this.template = template;
		this.growBy = growBy > 0 ? growBy : 1;
		this.hideIdle = hideIdle;
		Grow(size);
	}

	private void Grow(int count)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject copy = Object.Instantiate(template) as GameObject;
			Transform t = copy.transform;
			t.parent = parent != null ? parent.transform : null;
			t.localPosition = template.transform.localPosition;
			t.localScale = template.transform.localScale;
			if (hideIdle)
				copy.SetActive(false);
			all.Add(copy);
			idle.Push(copy);
		}
	}

	public GameObject GetObj()
	{
		if (idle.Count == 0)
			Grow(growBy);
		GameObject obj = idle.Pop();
		if (hideIdle)
			obj.SetActive(true);
		return obj;
	}

	public void ReleaseObj(GameObject obj)
	{
		if (obj == null || !all.Contains(obj) || idle.Contains(obj))
			return;
		if (hideIdle)
			obj.SetActive(false);
		idle.Push(obj);
	}

	public void WipePool()
	{
		foreach (GameObject obj in all)
		{
			if (obj == null)
				continue;
			foreach (PoolObj poolObj in obj.GetComponents<PoolObj>())
				poolObj.Fini();
			Object.Destroy(obj);
		}
		all.Clear();
		idle.Clear();
	}
}
