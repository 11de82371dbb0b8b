/*
 * Fills a tooltip with a rank or rank range, an icon chosen by code c, a formatted amount, and a
 * tint for the main label.
 */
using UnityEngine;

public class TooltipPanel : MonoBehaviour {

	public UILabel MainLabel;
	public UISprite Navigator;
	public UILabel SubLabel;

	public void Init(int a, int b, int c, int d, Color e) {
		// A b of 0 shows rank a alone; otherwise a range such as 3~10.
		if (b==0)
			MainLabel.text = a + GameContext.GetLocalizeString("#RANK");
		else	
			MainLabel.text = a+ "~" + b + GameContext.GetLocalizeString("#RANK");
		
		// Code 31 selects the material sprite; every other value shows gold.
		if (c == 31)
			Navigator.spriteName = "material_900002";
		else
			Navigator.spriteName = "gold";

		// "#,0" groups digits, so 12500 becomes "x 12,500" under an English culture.
		SubLabel.text = "x " + d.ToString("#,0");
		MainLabel.color = e;
		
	}
}
