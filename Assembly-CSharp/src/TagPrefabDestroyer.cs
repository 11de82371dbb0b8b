/*
 * Ties a game object's removal to broadcast events. Awake builds a resource path from the object's
 * tag and name. OnEnable and OnDisable add and remove handlers for two events. Each destroy
 * request hands that path and the object to the cache manager.
 */
using System;
using UnityEngine;

public class TagPrefabDestroyer : MonoBehaviour
{
	[HideInInspector]
	public string resourcePath = string.Empty;

	public virtual void OnEnable()
	{
		EventDispatcher.Instance.AddListener("EVENT_DestroyGObject", new VoidCallback(OnDestroyGObject));
		EventDispatcher.Instance.AddListener("EVENT_AllKill", new VoidCallback(OnAllKill));
	}

	private void OnDestroyGObject()
	{
		Destroy();
	}

	public virtual void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_DestroyGObject", new VoidCallback(OnDestroyGObject));
		EventDispatcher.Instance.RemoveListener("EVENT_AllKill", new VoidCallback(OnAllKill));
	}

	private void OnAllKill()
	{
		// On the kill-all event only objects tagged "Obstacle" are removed, and objects with any
		// other tag stay.
		if (base.tag.CompareTo("Obstacle") == 0)
		{
			Destroy();
		}
	}

	public virtual void Awake()
	{
		// The path prefix is chosen by tag; for example, a "Map"-tagged object named "Forest" gets
		// "Maps/Prefabs/Forest", and unmatched tags fall back to "Prefabs/" plus the name.
		if (base.tag.CompareTo("Map") == 0)
		{
			resourcePath = "Maps/Prefabs/" + base.name;
		}
		else if (base.tag.CompareTo("Player") == 0 || base.tag.CompareTo("Puppet") == 0)
		{
			resourcePath = "Characters/Prefabs/" + base.name;
		}
		else if (base.tag.CompareTo("Projectile") == 0)
		{
			resourcePath = "Projectiles/Prefabs/" + base.name;
		}
		else if (base.tag.CompareTo("Obstacle") == 0)
		{
			resourcePath = "Projectiles/Prefabs/" + base.name;
		}
		else if (base.tag.CompareTo("Effect") == 0)
		{
			resourcePath = "Effects/Prefabs/" + base.name;
		}
		else if (base.tag.CompareTo("Item") == 0)
		{
			resourcePath = "Items/Prefabs/" + base.name;
		}
		else if (base.tag.CompareTo("InGameUI") == 0)
		{
			resourcePath = "InGameUI/Prefabs/" + base.name;
		}
		else if (base.tag.CompareTo("PlayerObject") == 0)
		{
			resourcePath = "InGameObjects/Prefabs/" + base.name;
		}
		else
		{
			resourcePath = "Prefabs/" + base.name;
		}
	}

	public virtual void Destroy()
	{
		// Passes the path built in Awake with a zero delay.
		CacheManager.Instance.DestroyResource(resourcePath, base.gameObject, 0f);
	}
}
