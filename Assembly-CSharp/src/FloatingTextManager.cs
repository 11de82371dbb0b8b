/*
 * Shows pooled floating numbers and labels for gold, damage, misses and heals above a position.
 * Each Show method takes a free FloatingText from GetFreeText, offsets it randomly upward, then
 * passes it the value; when the pool is full, nothing is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FloatingTextManager : MonoBehaviour
{
	static  FloatingTextManager instance;
	private List<FloatingText> pool = new List<FloatingText>();

	/// <summary>
	/// Looks for an existing manager in the scene first, and only creates a new GameObject holding
	/// one when none is found.
	/// </summary>
	public static FloatingTextManager Instance{
		get{
			if(null == instance){
				instance = GameObject.FindObjectOfType(typeof(FloatingTextManager)) as FloatingTextManager;
				if (null == instance) {
					GameObject floatingTextManager = new GameObject("DisplayManager");
					instance = floatingTextManager.AddComponent<FloatingTextManager>();
				}
			}
			return instance;
		}
	}

	public void ShowGold(int gold, Vector3 position)
	{
		FloatingText addGold = GetFreeText();
		if(null == addGold)
			return;
		addGold.transform.localPosition = position;
		addGold.SetGold(gold);
	}

	// display action
	public void ShowDamage(TimerState info, Vector3 position)
	{
		FloatingText dmg = GetFreeText();
		if(null == dmg)
			return;
		// The checks run in order, so IsVisible yields the IMMUNE label before a zero Scale can
		// yield MISS.
		if(info.IsVisible)
		{
			// The integer overload of Random.Range excludes its max and returns -3 to 2, so the
			// horizontal offset runs from -0.3 to 0.2.
			dmg.transform.localPosition = position + new Vector3(UnityEngine.Random.Range(-3, 3)*0.1f, 1, 0);
			dmg.SetMiss("IMMUNE");
		}
		else if (info.Scale == 0f)
		{
			dmg.transform.localPosition = position + new Vector3(UnityEngine.Random.Range(-3, 3)*0.1f, 1, 0);
			dmg.SetMiss("MISS");
		}
		else {
			if(info.IsActive)
				dmg.transform.localPosition = position + new Vector3(UnityEngine.Random.Range(-0.5f,0.5f), 1 + UnityEngine.Random.Range(0f, 1.5f), 0);
			else
				dmg.transform.localPosition = position + new Vector3(UnityEngine.Random.Range(-3, 3)*0.1f, 1, 0);

			dmg.Set(info.Scale, info.Count, info.IsActive, false);
		}
	}

	public void ShowHeal(float heal, Vector3 position)
	{
		FloatingText dmg = GetFreeText();
		
		if (null == dmg)
			return;
		
		dmg.transform.localPosition = position + new Vector3(UnityEngine.Random.Range(-3,3)*0.1f,1,0);
		
		dmg.SetHeal(heal);
	}
	
	// create
	private FloatingText GetFreeText()
	{
		// An entry counts as free when its GameObject is inactive, and the first free one found is
		// reused.
		for (int index = 0; index < pool.Count; index ++)
		if (!pool[index].gameObject.activeSelf)
			return pool[index];
		
		// At most 30 texts exist; once all are active, null is returned and callers skip the
		// display.
		if (pool.Count < 30)
		{
			GameObject obj = CacheManager.Instance.Instantiate("InGameUI/Prefabs/DamageTextReuse", GameContext.PopupObject);
			if (null != obj)
			{
				pool.Add(obj.GetComponent<FloatingText>());
				return obj.GetComponent<FloatingText>();
			}
		}
		
		return null;
	}
	
	public void ShowDamage(float attack, int skillId, bool critical, Vector3 position)
	{
		FloatingText dmg = GetFreeText();
		
		if (null == dmg)
			return;
		
		if(critical)
			dmg.transform.localPosition = position + new Vector3(UnityEngine.Random.Range(-0.5f,0.5f), 1 + UnityEngine.Random.Range(0f, 1.5f), 0);
		else
			dmg.transform.localPosition = position + new Vector3(UnityEngine.Random.Range(-3, 3)*0.1f,1,0);
		
		dmg.Set(attack, skillId, critical, false);
	}
}
