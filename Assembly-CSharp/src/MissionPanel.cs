using UnityEngine;
using UnityEngine.UI;

public class MissionPanel : MonoBehaviour
{
    
    public UILabel DescriptionLabel;
    public UISprite IconGraphic;
    public UILabel ValueLabel;
    public UISprite StatusObject;
    public UILabel StatusLabel;

    /// <summary>
    /// The mission this panel shows. It is null until UpdateInfo or SetInfo runs, and _UpdateInfo
    /// and OnClickBtn use it without a null check, so one of those must be called first.
    /// </summary>
    MissionManager.Mission m_mission = null;
    float m_remainTime = 0.0f;

    // mission 등록후 정보 갱신
    public void UpdateInfo(MissionManager.Mission mission)
    {
        m_mission= mission;

        _UpdateInfo( );
    }

    public void SetInfo(MissionManager.Mission mission)
    {
        m_mission = mission;
        // Resetting the TweenAlpha before playing it restarts the fade from its start on every new
        // assignment, which UpdateInfo does not do.
        GetComponent<TweenAlpha>().ResetToBeginning();
        GetComponent<TweenAlpha>().PlayForward();

        _UpdateInfo();
    }

    public void OnClickBtn() // OnClickReward
    {
        // A click on a completed mission claims its reward; any other click goes to the mission's
        // Touch.
        if (m_mission.IsCompleted)
        {
            m_mission.GiveReward();
        }
        else
        {
            m_mission.Touch();
        }
    }

    // mission 등록후 정보 갱신
    void OnUpdateMissionInfo(object a)
    {
        MissionManager.MissionUpdateArgs param = (MissionManager.MissionUpdateArgs)a;

        // Refreshes only when the update's id matches this panel's mission code. A panel with no
        // mission yet ignores every update.
        if (null != m_mission && m_mission.Info.Code == param.MissionId)
        {
            _UpdateInfo();
        }
    }

    void _UpdateInfo()
    {
        DescriptionLabel.text = m_mission.GetDesc();

        if (m_mission.IsCompleted)
        {
            StatusLabel.color = Color.green;

            StatusObject.gameObject.SetActive(true);
        }
        else
        {
            StatusLabel.color = Color.white;

            StatusObject.gameObject.SetActive(false);
        }

        // RewardType 0 gets the yellow money icon and 1 the pink diamond icon. Any other value
        // keeps the icon and colours left by the previous mission.
        if (m_mission.RewardType == 0)
        {
            IconGraphic.spriteName = "icon_money";
            IconGraphic.color = new Color(1, 225f / 255, 0);

            ValueLabel.color = new Color(1, 225f / 255, 0);
        }
        else if (m_mission.RewardType == 1)
        {
            IconGraphic.spriteName = "icon_dia";
            IconGraphic.color = new Color(1f, 0.5f, 1f);

            ValueLabel.color = new Color(1f, 0.5f, 1f);
        }
        // The "#0" format prints at least one digit and no decimal part.
        ValueLabel.text = m_mission.RewardAmount.ToString("#0");
    }

    void Update()
    {
        if(m_remainTime>0.0f)
        {
            m_remainTime-= Time.deltaTime;

            // Refreshes once when the countdown crosses zero, then clamps it so later frames skip
            // it.
            if (m_remainTime <= 0.0f)
            {
                m_remainTime = 0.0f;
                _UpdateInfo();
            }
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
}
