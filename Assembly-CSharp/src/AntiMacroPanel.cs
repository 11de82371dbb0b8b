/*
 * Runs a click challenge. On enable it resets progress, places the first cell at the center and
 * the rest at random, and gives each a random atlas sprite. Each accepted click hides that cell
 * and advances progress only when the cell's numeric name is the next value. After three clicks
 * the panel hides, firing the clear event only if progress reached 3.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AntiMacroPanel : UiPanel
{
	private void OnEnable()
	{
		this.progress.Value = 0;
		this.clickCount = 0;
		Vector3 localPosition = Vector3.zero;
		for (int i = 0; i < this.Cells.Length; i++)
		{
			if (i == 0)
			{
				localPosition.x = 0f;
				localPosition.y = 0f;
			}
			else
			{
				localPosition.x = UnityEngine.Random.Range(-400f, 400f);
				localPosition.y = UnityEngine.Random.Range(-200f, 200f);
			}
			this.Cells[i].transform.localPosition = localPosition;
			this.Cells[i].GetComponent<UISprite>().spriteName = this.GetRandomSpriteName();
			this.Cells[i].SetActive(true);
		}
		string text = string.Empty;
		for (int j = 0; j < 16; j++)
		{
			// With int arguments the upper bound is excluded, so each digit is 1, 2 or 3.
			text += UnityEngine.Random.Range(1, 4).ToString();
		}
		this.Code.text = string.Empty;
		for (int k = 0; k < 50; k++)
		{
			this.Code.text += text;
		}
	}

	private string GetRandomSpriteName()
	{
		int count = this.Atlas.spriteList.Count;
		return this.Atlas.spriteList[UnityEngine.Random.Range(0, count)].name;
	}

	private bool CheckAntiM()
	{
		var currentTouch = UICamera.currentTouch;
		for (int i = 0; i < this.recentTouches.Count; i++)
		{
			// A click exactly matching one of the recent touch positions is rejected.
			if (this.recentTouches[i].Width == currentTouch.pos.x && this.recentTouches[i].Height == currentTouch.pos.y)
			{
				return true;
			}
		}
		Dimensions touchPosition = new Dimensions();
		touchPosition.Width = currentTouch.pos.x;
		touchPosition.Height = currentTouch.pos.y;
		this.recentTouches.Add(touchPosition);
		// Keeps only the six newest positions.
		while (6 < this.recentTouches.Count)
		{
			this.recentTouches.RemoveAt(0);
		}
		return false;
	}

	public void OnClick(GameObject cell)
	{
		if (this.CheckAntiM())
		{
			return;
		}
		int num = int.Parse(cell.name);
		this.clickCount++;
		cell.SetActive(false);
		// For example, clicking cells 1, 2, 3 in order reaches 3, but clicking 2 first leaves
		// progress at 0.
		if (this.progress.Value + 1 == num)
		{
			this.progress.Value = num;
		}
		if (this.clickCount == 3)
		{
			if (this.progress.Value == 3)
			{
				EventDispatcher.Instance.FireEvent(true, "EVENT_NotifyClearAntiMacro");
			}
			base.Hide();
		}
	}

	public UIAtlas Atlas;

	public GameObject[] Cells;

	public UILabel Code;

	private ProtectedInt progress = new ProtectedInt();

	private int clickCount;

	private List<Dimensions> recentTouches = new List<Dimensions>();
}
