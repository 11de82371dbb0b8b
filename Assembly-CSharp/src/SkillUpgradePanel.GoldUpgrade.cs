/*
 * Checks and confirms a gold upgrade request before handing it to _OnClickGoldBtn, and drops the
 * result listener and skill references when the panel is disabled. Coin and herb checks run first.
 * If the sacrifice skill is already upgraded, a yes/no prompt is shown and its answer reaches
 * OnAskResult.
 */
using UnityEngine;
using System.Collections;

public partial class SkillUpgradePanel : MonoBehaviour
{
    public void OnClickGoldBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0.0f);

        // 골드는 무조건 체크
        if (GameContext.Options.CoinCount < gemCounter.Value || gemCounter.Value <= 0)
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_GOLD", true);
            return;
        }

        // 허브는 무조건 체크
        if (GameContext.Options.HerbCount < goldCounter.Value || goldCounter.Value <= 0)
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_HERB", true);
            return;
        }

        // 제물스킬 체크
        if (sacrificeSkill != null && 0 < sacrificeSkill.Grade2)
        {
            MessagePopup.SimpleYesNoMsg("#MSG_UPGRADED_SACRIFICE", OnAskResult);
            return;
        }

        _OnClickGoldBtn();
    }

	void OnAskResult(int res)
	{
		// Only a result of 1 continues the upgrade; any other answer drops it.
		if (res == 1)
		{
			_OnClickGoldBtn();
		}
	}

    IEnumerator CoUpgrade()
    {
        ActionRoutine routine = new ActionRoutine();
        routine.Owner = this;
        return routine;
    }

    void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("EVENT_UpgradeSkillResult", new ValueCallback<object>(OnUpgradeSkillResult));
        // Both skill references are cleared so none are kept after the panel is disabled.
        currentSkill = null;
        sacrificeSkill = null;
    }

	private ProtectedInt gemCounter = new ProtectedInt(0);
	private ProtectedInt goldCounter = new ProtectedInt(0);
	private ProtectedInt gemCost = new ProtectedInt(0);
}
