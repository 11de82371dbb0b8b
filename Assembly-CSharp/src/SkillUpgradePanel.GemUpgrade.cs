/*
 * Gem-paid skill upgrade: the button checks gems and that no sacrifice is selected, sends an
 * upgrade request of type 1, starts CoUpgrade, and deducts gems locally. The result callback
 * upgrades the skill only if confirmed, then animates and re-sorts skills.
 */
using UnityEngine;

public partial class SkillUpgradePanel : MonoBehaviour {

    #region : Callback :
    public void OnClickGemBtn() {
        //SOUND
        SoundManager.Instance.PlaySND( "ButtonClick", 0f );

        // A cost of zero or less is rejected like a shortfall; e.g. balance 50, cost 80 shows the
        // gem message.
        if ( ( GameContext.Options.GemBalance < gemCost.Value ) || ( gemCost.Value <= 0 ) ) {
            MessagePopup.SimpleMsg( "#MSG_CHECK_GEM", true );
            return;
        }

        // Null인지 체크
        if ( sacrificeSkill != null ) {
            MessagePopup.SimpleMsg( "#MSG_NO_SACRIFICE", true );
            return;
        }

        MessageDef.Send_Msg_C_UpgradeSkill msg = new MessageDef.Send_Msg_C_UpgradeSkill();
        msg.type = 1;
        msg.skill_id = currentSkill.Key;
        // Balances sent are read before the local gem deduction below.
        msg.gem = GameContext.Options.GemBalance;
        msg.gold = GameContext.Options.CoinCount;
        msg.herb = GameContext.Options.HerbCount;
        GameContext.LoginNetwork.Send( msg );
        StartCoroutine( "CoUpgrade" );

        GameContext.Options.GemBalance -= gemCost.Value;
        EventDispatcher.Instance.FireEvent( false, "EVENT_UpdateMoney" );
    }

    private void OnUpgradeSkillResult( object b ) {
        // The callback argument must be a boxed bool.
        isConfirmed = (bool)b;
        if ( isConfirmed == true ) {
            ItemInventory.Instance.UpgradeSkill( currentSkill );
        }

        StartCoroutine( "CreateAnimationSequence", isConfirmed );

        // Re-sorting runs whether or not the upgrade was confirmed.
        ItemInventory.Instance.SortItem( ItemInventory.ItemFilter.Skill, false, currentSkill );
    }

    private void OnSacrificeConfirm( int a ) {
        if ( a == 1 )
            RequestUpgrade();
    }
    #endregion : Callback :

    #region : Set UI :

    // 재료 아이템 등록
    public bool AddMakingPart( ItemInventory.SkillItem item ) {
        // Returns true only while locked; every other path returns false.
        if ( Locked == true )
            return true;

        // Picking the selected item again clears it. A different item is ignored while one is
        // selected.
        if ( item == sacrificeSkill ) {

            item.IsMarked = false;
            sacrificeSkill = null;

            UpdateState();

            return false;
        }

        // sacrificeSkill가 Null일 경우
        if ( sacrificeSkill == null ) {
            item.IsMarked = true;
            sacrificeSkill = item;

            UpdateState();
            return false;
        }
        //Null이 아닐 경우
        return false;
    }
    #endregion : Set UI :
}
