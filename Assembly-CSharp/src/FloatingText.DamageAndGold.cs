/*
 * Shows a floating number for damage, absorbed health or gold. Each Set method activates the
 * object when ActivateOnShow is set, styles MainText, copies its text and size onto four layered
 * texts, picks a UIPlayTween group and replays it, then starts CoAfter. After three seconds
 * CoAfter hides the object when ActivateOnShow is set, otherwise destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class FloatingText : TagPrefabDestroyer {

	public void Set(float damage,int invenType, bool isCrit=false,bool isPlayer = false){
		
		if (ActivateOnShow){
			this.gameObject.SetActive(true);
		}

		MainText.color = GameDataTables.Instance.GetDamageTextColor(invenType, isCrit);

		// Crits get 60-point text and tween group 1; normal hits get 40-point text and group 0.
		if (isCrit){
			MainText.fontSize =60;
			this.GetComponent<UIPlayTween>().tweenGroup = 1;
		}else{
			MainText.fontSize =40;
			this.GetComponent<UIPlayTween>().tweenGroup = 0;
		}

		MainText.text ="-"+GameDataTables.Instance.GetDamageString(damage);
		// The layered texts copy MainText only after its text and size are final, so they must
		// stay after those assignments.
		ShadowText.text = MainText.text;
		ShadowText.fontSize = MainText.fontSize;
		OutlineText.text = MainText.text;
		OutlineText.fontSize = MainText.fontSize;
		GlowText.text = MainText.text;
		GlowText.fontSize = MainText.fontSize;
		CopyTextD.text = MainText.text;
		CopyTextD.fontSize = MainText.fontSize;
		// resetOnPlay makes each call replay the tween from its start.
		this.GetComponent<UIPlayTween>().resetOnPlay = true;
		this.GetComponent<UIPlayTween>().Play(true);
		StartCoroutine ("CoAfter", 0.5f);
	}

	IEnumerator CoAfter(float a){
		// The delay is a fixed three seconds.
		yield return new WaitForSeconds (3);
        if (ActivateOnShow)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

	public void SetAbsorb(float damage){
		
		if (ActivateOnShow){
			this.gameObject.SetActive(true);
		}
		// Absorbed health shows in red at 30 points with a "+" prefix and tween group 2.
		MainText.color = Color.red;
		MainText.fontSize = 30;
		MainText.text = "+"+GameDataTables.Instance.GetDamageString(damage);
		ShadowText.text = MainText.text;
		ShadowText.fontSize = MainText.fontSize;
		OutlineText.text = MainText.text;
		OutlineText.fontSize = MainText.fontSize;
		GlowText.text = MainText.text;
		GlowText.fontSize = MainText.fontSize;
		CopyTextD.text = MainText.text;
		CopyTextD.fontSize = MainText.fontSize;
		this.GetComponent<UIPlayTween>().tweenGroup = 2;
		this.GetComponent<UIPlayTween>().resetOnPlay = true;
		this.GetComponent<UIPlayTween>().Play(true);
		StartCoroutine ("CoAfter", 0.5f);
	}

	public void SetGold(int damage){
		
		if (ActivateOnShow){
			this.gameObject.SetActive(true);
		}

		// Gold also uses tween group 2 and a "+" prefix, at 40 points.
		MainText.color = GameDataTables.GoldColor;
		MainText.fontSize = 40;
		MainText.text = "+"+GameDataTables.Instance.GetDamageString(damage);
		ShadowText.text = MainText.text;
		ShadowText.fontSize = MainText.fontSize;
		OutlineText.text = MainText.text;
		OutlineText.fontSize = MainText.fontSize;
		GlowText.text = MainText.text;
		GlowText.fontSize = MainText.fontSize;
		CopyTextD.text = MainText.text;
		CopyTextD.fontSize = MainText.fontSize;
		this.GetComponent<UIPlayTween>().tweenGroup = 2;
		this.GetComponent<UIPlayTween>().resetOnPlay = true;
		this.GetComponent<UIPlayTween>().Play(true);
		StartCoroutine ("CoAfter", 0.5f);
	}
}
