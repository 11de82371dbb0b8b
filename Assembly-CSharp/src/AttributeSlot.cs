/*
 * Shows one item attribute as a clickable slot. Set writes the attribute's name and formatted
 * value into the label, OnClick passes the stored kind to the callback from Init, and OnSelectItem
 * and UnselectItem tint the frame and label.
 */
using UnityEngine;
using UnityEngine.UI;


public class AttributeSlot : MonoBehaviour {
    public UISprite itemFrame;
    public UILabel itemLabel;

    /// <summary>
    /// Stays 0 until Set runs, so a click before Set reports 0.
    /// </summary>
    private int m_attrType = 0;

    private ValueCallback<int> callback;

    public void Set(ItemModifier modifier)
    {
        m_attrType = modifier.Kind;
        itemLabel.m_text = GameDataTables.Instance.GetGuideAttrName(m_attrType);
        itemLabel.m_text += " (";

        float valueFloat = GameDataTables.Instance.GetBaseAttrMax(modifier, modifier.Kind, 4);
        itemLabel.m_text += GameDataTables.Instance.GetAttrValueString(modifier.Kind, valueFloat);
        itemLabel.m_text += ")";
    }

    public void Init(ValueCallback<int> func)
    {
        this.callback = func;
    }

    public void OnSelectItem(int attrType)
    {
        // Non-matching slots are left as they are, so callers reset them with UnselectItem.
        if (attrType == m_attrType)
        {
            itemFrame.m_colorNormal = Color.green;
            itemLabel.m_colorNormal = Color.green;
        }
    }

    private void OnClick()
    {
        if (this.callback != null)
            this.callback.Invoke(this.m_attrType);
    }

    public void UnselectItem()
    {
        itemFrame.m_colorNormal = Color.white;
        itemLabel.m_colorNormal = Color.white;
    }
}
