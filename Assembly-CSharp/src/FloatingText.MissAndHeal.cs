/*
 * Shows a floating miss or heal label. Each method optionally activates the object, sets colour
 * and size on MainText, copies its text and size to the four layered labels, picks a UIPlayTween
 * group, replays it from the start and starts "CoAfter" with 0.5.
 */
using UnityEngine;

public partial class FloatingText : TagPrefabDestroyer
{
    public void SetMiss(string a = "MISS")
    {
        if (ActivateOnShow)
        {
            base.gameObject.SetActive(true);
        }

        this.MainText.color = Color.cyan;
        this.MainText.fontSize = 40;
        // Miss plays tween group 0 and heal plays group 2; the group is set before Play so the
        // chosen group runs.
        base.GetComponent<UIPlayTween>().tweenGroup = 0;
        this.MainText.text = a;
        // Only MainText gets the colour; the other layers copy just its text and size.
        this.ShadowText.text = this.MainText.text;
        this.ShadowText.fontSize = this.MainText.fontSize;
        this.OutlineText.text = this.MainText.text;
        this.OutlineText.fontSize = this.MainText.fontSize;
        this.GlowText.text = this.MainText.text;
        this.GlowText.fontSize = this.MainText.fontSize;
        this.CopyTextD.text = this.MainText.text;
        this.CopyTextD.fontSize = this.MainText.fontSize;
        // resetOnPlay restarts the tweens from their start values when the label is reused.
        base.GetComponent<UIPlayTween>().resetOnPlay = true;
        base.GetComponent<UIPlayTween>().Play(true);
        base.StartCoroutine("CoAfter", 0.5f);
    }

    public void SetHeal(float a)
    {
        if (ActivateOnShow)
        {
            base.gameObject.SetActive(true);
        }

        this.MainText.color = Color.green;
        MainText.fontSize = 30;
        // GetDamageString formats the amount, and a plus sign is put in front.
        this.MainText.text = "+" + GameDataTables.Instance.GetDamageString(a);
        this.ShadowText.text = this.MainText.text;
        this.ShadowText.fontSize = this.MainText.fontSize;
        this.OutlineText.text = this.MainText.text;
        this.OutlineText.fontSize = this.MainText.fontSize;
        this.GlowText.text = this.MainText.text;
        this.GlowText.fontSize = this.MainText.fontSize;
        this.CopyTextD.text = this.MainText.text;
        this.CopyTextD.fontSize = this.MainText.fontSize;
        base.GetComponent<UIPlayTween>().tweenGroup = 2;
        base.GetComponent<UIPlayTween>().resetOnPlay = true;
        base.GetComponent<UIPlayTween>().Play(true);
        base.StartCoroutine("CoAfter", (0.5f));
    }
}
