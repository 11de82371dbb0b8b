// Stand-in for NGUI widgets: UIWidget, UILabel, UISprite, UITexture, UI2DSprite, UIBasicSprite, UIAtlas, UIInput, UILocalize,
// UIToggle, UIProgressBar, UISlider, UIColorPicker. Some of them reach one value under several member names.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public Pivot pivot = Pivot.Center;
    public int width = 100, height = 100, depth;
    public Color color = Color.white;
    public int Width { get => width; set => width = value; }
    public void SetWidth(int w) { width = w; }
    public int Height { get => height; set => height = value; }
    public void SetHeight(int h) { height = h; }
    public int Depth { get => depth; set => depth = value; }
    public Color Color { get => color; set => color = value; }
    public Color TintColor { get => color; set => color = value; }
    public Color Tint { get => color; set => color = value; }
    public Color TextColor { get => color; set => color = value; }
    public Color IconColor { get => color; set => color = value; }
    public Color m_colorNormal { get => color; set => color = value; }
    public Color _current_color { get => color; set => color = value; }
    public Color GetColor() => color;
    public Color GetCurrentColor() => color;
    public void SetColor(Color c) { color = c; }
    public void SetTint(Color c) { color = c; }
    public void ApplyColor(Color c) { color = c; }
    public void SetTextColor(Color c) { color = c; }
    public void Apply(Color c) { color = c; }
    public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
    public void SetRect(float x, float y, float w, float h)
    {
        Vector2 po = NGUIMath.GetPivotOffset(pivot);
        width = Mathf.RoundToInt(w);
        height = Mathf.RoundToInt(h);
        transform.localPosition = new Vector3(x + po.x * w, y + po.y * h, transform.localPosition.z);
    }
    /// <summary>
    /// Does nothing in this stub, unlike NGUI, which adjusts the widget so it lines up with whole
    /// screen pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
    public Font font;
    public string Text { get => text; set => text = value; }
    public string Content { get => text; set => text = value; }
    public string m_text { get => text; set => text = value; }
    public string Value { get => text; set => text = value; }
    public string key { get => text; set => text = value; }
    public string Data { get => text; set => text = value; }
    public int FontSize { get => fontSize; set => fontSize = value; }
    public Color texture { get => color; set => color = value; }
}

public class UIBasicSprite : UIWidget
{
    public float fillAmount = 1f;
    public float value { get => fillAmount; set => fillAmount = value; }
}

public class UISprite : UIBasicSprite
{
    public string spriteName = "";
    public UIAtlas atlas;
    public string SpriteName { get => spriteName; set => spriteName = value; }
    public string resource { get => spriteName; set => spriteName = value; }
    public string frameName { get => spriteName; set => spriteName = value; }
    public string icon { get => spriteName; set => spriteName = value; }
    public string item_name { get => spriteName; set => spriteName = value; }
    public string textKey { get => spriteName; set => spriteName = value; }
    public string Caption { get => spriteName; set => spriteName = value; }
    public string mainTexture { get => spriteName; set => spriteName = value; }
    public string Texture { get => spriteName; set => spriteName = value; }
    public void Set(string s) { spriteName = s; }
    public void SetSprite(string s) { spriteName = s; }
    public void SetIcon(string s) { spriteName = s; }
    public void SetIconByID(string s) { spriteName = s; }
    public void SetText(string s) { spriteName = s; }
    public void SetCaption(string s) { spriteName = s; }
    public void SetLabel(string s) { spriteName = s; }
    public void SetInfo(string s) { spriteName = s; }
    public void SetName(string s) { spriteName = s; }
    public void SetTitle(string s) { spriteName = s; }
    public void LoadTexture(string s) { spriteName = s; }
    public void SetTextureKey(string s) { spriteName = s; }
    public void Apply(string s) { spriteName = s; }
    public UIAtlas Atlas { get => atlas; set => atlas = value; }
    public UIAtlas item_atlas { get => atlas; set => atlas = value; }
    public void SetAtlas(UIAtlas a) { atlas = a; }
    public float FillAmount { get => fillAmount; set => fillAmount = value; }
    public float normalizedValue { get => fillAmount; set => fillAmount = value; }
    public float Value { get => fillAmount; set => fillAmount = value; }
    public void SetValue(int v) { fillAmount = v; }
    public void Update() { }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite;
}

public class UISpriteData
{
    public string name;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public int characterLimit;
    string mValue = "";
    // The label the typed text shows in, as a scene author wires it.
    void Awake() { if (label == null) label = GetComponentInChildren<UILabel>() ?? gameObject.AddComponent<UILabel>(); }
    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value ?? "";
            if (characterLimit > 0 && mValue.Length > characterLimit) mValue = mValue.Substring(0, characterLimit);
            if (label != null) label.text = mValue;
        }
    }
}

public class UILocalize : MonoBehaviour
{
    string mKey;
    public string key
    {
        get { return mKey; }
        // The key itself becomes the label text here; NGUI's UILocalize instead shows the text its
        // Localization table gives for that key.
        set { mKey = value; UILabel l = GetComponent<UILabel>(); if (l != null) l.text = value; }
    }
}

public class UIToggle : MonoBehaviour
{
    public bool IsOn;
    /// <summary>
    /// Only stores the flag; NGUI's UIToggle.Set also turns off the other toggles in its group and
    /// runs its onChange delegates.
    /// </summary>
    public void Set(bool state) { IsOn = state; }
}

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue = 1f;
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            // Only the stored number changes; NGUI's progress bar also redraws its foreground and
            // thumb to the new value.
            mValue = v;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}

public class UISlider : UIProgressBar
{
    public float Value { get => value; set => this.value = value; }
}

public class UIColorPicker : MonoBehaviour
{
    public static UIColorPicker current;
    public Color value = Color.white;
}
