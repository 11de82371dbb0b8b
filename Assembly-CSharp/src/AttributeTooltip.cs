/*
 * Shows the name and value of one character attribute on two labels, reading values from
 * ItemInventory.Instance.Stats by the index given to Init. UpdateState fills the labels, and it
 * runs again whenever the component is enabled. When asked, it also appends the gap between Stats
 * and CurrentStats, wrapped in colour markup.
 */
using UnityEngine;

public class AttributeTooltip : MonoBehaviour {

    /// <summary>
    /// A value of -1 means no attribute is chosen yet, and UpdateState returns without touching the
    /// labels until Init stores a non-negative index.
    /// </summary>
    private int attributeIndex = -1;

    public UILabel NameLabel;
    public UILabel DescriptionLabel;

    /// <summary>
    /// Refreshing on enable lets a reopened tooltip show the latest stats. Before Init, this call
    /// returns early.
    /// </summary>
    private void OnEnable()
    {
        UpdateState();
    }

    /// <summary>
    /// Stores the index and fills the labels straight away, so the tooltip is correct even if it is
    /// already enabled.
    /// </summary>
    public void Init( int index )
    {
        attributeIndex = index;
        UpdateState();
    }

    public void UpdateState( bool showChange = false )
    {
        if ( attributeIndex < 0 )
        {
            return;
        }

		// The name lookup receives the current stat value along with the index. For INT, the text
		// is then replaced by the localized damage label.
		NameLabel.text = GameDataTables.Instance.GetAttrName( attributeIndex , ItemInventory.Instance.Stats[ attributeIndex ] );
        if ( attributeIndex == (int)E_CHARACTERISTIC.INT )
        {
            NameLabel.text = GameContext.GetLocalizeString( "#ATTR_DAMAGE" );
        }

        switch ( attributeIndex )
        {
            // Haste-like stats print the whole value followed by their paired rate stat as a
            // percentage. For example, 150 and 0.25 give "150(25%)", since "#0%" multiplies by
            // 100.
            case (int)E_CHARACTERISTIC.ATTACKSPEED:
        DescriptionLabel.text = ItemInventory.Instance.Stats[ attributeIndex ].ToString("#0") + "(" + ItemInventory.Instance.Stats[ (int)E_CHARACTERISTIC.ATTACKSPEEDRATE ].ToString("#0%") + ")";
                break;
            case (int)E_CHARACTERISTIC.HASTE_WEAP:
        DescriptionLabel.text = ItemInventory.Instance.Stats[ attributeIndex ].ToString("#0") + "(" + ItemInventory.Instance.Stats[ (int)E_CHARACTERISTIC.HASTERATE_WEAP ].ToString("#0%") + ")";
                break;
            case (int)E_CHARACTERISTIC.HASTE_HELM:
                DescriptionLabel.text = ItemInventory.Instance.Stats[ attributeIndex ].ToString("#0") + "(" + ItemInventory.Instance.Stats[ (int)E_CHARACTERISTIC.HASTERATE_HELM ].ToString("#0%") + ")";
                break;
            case (int)E_CHARACTERISTIC.HASTE_CHEST:
        DescriptionLabel.text = ItemInventory.Instance.Stats[ attributeIndex ].ToString("#0") + "(" + ItemInventory.Instance.Stats[ (int)E_CHARACTERISTIC.HASTERATE_CHEST ].ToString("#0%") + ")";
                break;
            case (int)E_CHARACTERISTIC.HASTE_DEF:
        DescriptionLabel.text = ItemInventory.Instance.Stats[ attributeIndex ].ToString("#0") + "(" + ItemInventory.Instance.Stats[ (int)E_CHARACTERISTIC.HASTERATE_DEF ].ToString("#0%") + ")";
                break;
            case (int)E_CHARACTERISTIC.HASTE:
        DescriptionLabel.text = ItemInventory.Instance.Stats[ attributeIndex ].ToString("#0") + "(" + ItemInventory.Instance.Stats[ (int)E_CHARACTERISTIC.HASTERATE ].ToString("#0%") + ")";
                break;
            case (int)E_CHARACTERISTIC.MOVE_SPEED:
                // Move speed adds the base and per stats before formatting. For example, 5 + 0.25
                // gives "5.25/" followed by the localized second string.
                DescriptionLabel.text = (ItemInventory.Instance.Stats[attributeIndex] + ItemInventory.Instance.Stats[(int)E_CHARACTERISTIC.MOVE_SPEED_PER]).ToString( "#0.0#" ) + "/" + GameContext.GetLocalizeString( "#SECOND" );
                break;
            default:
                // Every other attribute uses the formatting from GameDataTables.
                DescriptionLabel.text = GameDataTables.Instance.GetAttrValueString( attributeIndex , ItemInventory.Instance.Stats[attributeIndex] );
                break;
        }

        // Nothing is appended unless showChange is true and the two stat arrays differ at this
        // index.
        if ( showChange == true && ItemInventory.Instance.Stats[attributeIndex] != ItemInventory.Instance.CurrentStats[attributeIndex] )
        {
            // The change is Stats minus CurrentStats. For example, Stats 12 and CurrentStats 10
            // give 2, which appends " [ff0000]-2[-]".
            float changeValue = ItemInventory.Instance.Stats[ attributeIndex ] - ItemInventory.Instance.CurrentStats[ attributeIndex ];

            switch ( attributeIndex )
            {
                case (int)E_CHARACTERISTIC.ATTACKSPEED:
                case (int)E_CHARACTERISTIC.HASTE_WEAP:
                case (int)E_CHARACTERISTIC.HASTE_HELM:
                case (int)E_CHARACTERISTIC.HASTE_CHEST:
                case (int)E_CHARACTERISTIC.HASTE_DEF:
                case (int)E_CHARACTERISTIC.HASTE:
                    // A positive difference is printed in red with a minus sign. A negative one is
                    // printed as its absolute value in green with a plus sign.
                    if ( changeValue > 0 )
                    {
                        DescriptionLabel.text += " [ff0000]-" + changeValue.ToString( "#0" ) + "[-]";
                    }
                    else
                    {
                        DescriptionLabel.text += " [00ff00]+" + (Mathf.Abs(changeValue)).ToString( "#0" ) + "[-]";
                    }
                    break;
                case (int)E_CHARACTERISTIC.MOVE_SPEED:
                    // Move speed keeps one or two decimals, matching the format of the value above
                    // it.
                    if ( changeValue > 0 )
                    {
                        DescriptionLabel.text += " [ff0000]-" + changeValue.ToString( "#0.0#" ) + "[-]";
                    }
                    else
                    {
                        DescriptionLabel.text += " [00ff00]+" + ( Mathf.Abs(changeValue)).ToString( "#0.0#" ) + "[-]";
                    }
                    break;
                default:
                    // Other attributes format the difference through GetAttrValueString, using its
                    // absolute value in the negative case.
                    if ( changeValue > 0 )
                    {
                        DescriptionLabel.text += " [ff0000]-" + GameDataTables.Instance.GetAttrValueString( attributeIndex , changeValue ) + "[-]";
                    }
                    else
                    {
                        DescriptionLabel.text += " [00ff00]+" + GameDataTables.Instance.GetAttrValueString( attributeIndex , (Mathf.Abs(changeValue)) ) + "[-]";
                    }
                    break;
            }
        }
        return;
    }
}
