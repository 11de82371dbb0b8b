/*
 * Keeps a scene-surviving list of PlusButton instances, refreshes the visible ones when the app
 * resumes, and routes a plus-click, tagged by a numeric string, to each button whose Id matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ButtonScope : MonoSingleton<ButtonScope>
{
	public List<PlusButton> buttons = new List<PlusButton>();

	private void Awake()
	{
		buttons = new List<PlusButton>();
		UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
	}

	public void RegisterButton(PlusButton pt)
	{
		this.buttons.Add(pt);
	}

	private void OnApplicationPause(Boolean paused)
	{
		if (!paused)
		{
			using (List<PlusButton>.Enumerator enumerator = buttons.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PlusButton button = enumerator.Current;
					// Destroyed or hidden buttons stay registered but are skipped.
					if (button != null && button.Visible)
					{
						button.Refresh();
					}
				}
			}
		}
	}

	private void OnPlusClicked(String tagS)
	{
		// For example, "7" fires every button with Id 7; non-numeric text throws.
		int num = Convert.ToInt32(tagS);
		using (List<PlusButton>.Enumerator enumerator = this.buttons.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PlusButton button = enumerator.Current;
				if (button != null && button.Id.Equals(num))
				{
					button.FireClickAction();
				}
			}
		}
	}
}
