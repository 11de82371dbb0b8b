/*
 * Builds missions from table rows and tracks one current mission, then pays its reward.
 * CreateMission looks up a row by id, picks a Mission subclass from the row's Code, stores the row
 * in Info and rolls a target and a reward. UpdateMission receives MissionUpdateArgs messages and
 * passes them to the current mission. UpdateInfo adds progress only when the message's id equals
 * the mission's Code, clamps progress at Target and sets IsCompleted. GiveReward then credits
 * coins or gems once and saves the options.
 */
using UnityEngine;
using System;

public partial class MissionManager : MonoBehaviour
{
    /// <summary>
    /// Lazily resolves the singleton: it reuses a MissionManager found in the scene, otherwise it
    /// creates a new GameObject carrying one, and caches the result.
    /// </summary>
    public static MissionManager Instance { get { if (instance == null) { instance = FindObjectOfType(typeof(MissionManager)) as MissionManager; if (instance == null) { GameObject gameObject = new GameObject("MissionManager"); instance = gameObject.AddComponent<MissionManager>(); } } return instance; } }

    /// <summary>
    /// The message arrives as a plain object and is cast, so a sender must pass a
    /// MissionUpdateArgs.
    /// </summary>
    void UpdateMission(object msg)
    {
        MissionUpdateArgs infoObj = (MissionUpdateArgs)msg;

        if (currentMission != null) currentMission.UpdateInfo(infoObj.MissionId, infoObj.Amount);
    }

    public Mission GetMission() { return currentMission; }

    void Awake()
    {
        
    }
    
    private void OnDestroy()
    {
        
    }

    /// <summary>
    /// The order matters: Info must be assigned before RandomReward, which reads Info.Code, and
    /// before any GetDesc call.
    /// </summary>
    private Mission CreateMission(int a)
    {
        Mission b = null;

        GameDataTables.MissionInfo c = GameDataTables.Instance.GetMissionInfo(a);

        switch (c.Code)
        {
            case 0: b = new DescriptionTextBuilder(); break;
            case 1: b = new DetailTextBuilder(); break;
            case 2: b = new LegTextBuilder(); break;
            case 3: b = new LowRangeRoller(); break;
            case 4: b = new MissionKind4(); break;
            case 5: b = new MissionKind5(); break;
            case 6: b = new MissionKind6(); break;
            case 7: b = new MissionKind7(); break;
            case 8: b = new MissionKind8(); break;
            case 9: b = new MissionKind9(); break;
            case 10: b = new MissionKind10(); break;
            case 11: b = new MissionKind11(); break;
            case 12: b = new MissionKind12(); break;
            case 13: b = new MissionKind13(); break;
            case 14: b = new MissionKind14(); break;
            case 15: b = new IntRandomConditions(); break;
            case 16: b = new ChanceRandomConditions(); break;
            case 17: b = new MissionKind17(); break;
            case 18:
                {
                    // With the IsKind18Disabled option set, code 18 produces no mission, so callers
                    // get null. UpdateMission already tolerates a null currentMission.
                    if (GameContext.Options.IsKind18Disabled == true ) return null;

                    b = new MissionKind18();
                    break;
                }
            case 19: b = new MissionKind19(); break;
            case 20: b = new MissionKind20(); break;
            case 21: b = new MissionKind21(); break;
            case 22: b = new DescribedRandomCondition(); break;
        }

        b.Info = c;

        // Target is rolled first, then the reward; the base implementation fixes Target at 1.
        b.RandomConditionValue();
        b.RandomReward();
        

        return b;
    }

    public class MissionUpdateArgs
    {
        public int MissionId;
        public float Amount;
    }

    /// <summary>
    /// Target, Progress and the reward values are kept in SecureFloat and ProtectedInt holders, and
    /// every property reads and writes through them. The int properties cast the float, which
    /// truncates toward zero, so a Progress of 2.7 reads as ProgressInt 2.
    /// </summary>
    public class Mission
    {
        public GameDataTables.MissionInfo Info=null;

        public float Target { set { targetData.Value = value; } get { return targetData.Value; } }
        public float Progress { set { progressData.Value = value; } get { return progressData.Value; } }
        public bool IsCompleted = false;
        public int ProgressInt { set { progressData.Value = value; } get { return (int)progressData.Value; } }
        public int TargetInt { set { targetData.Value = value; } get { return (int)targetData.Value; } }
        public int RewardType { set { rewardTypeData.Value = value; } get { return rewardTypeData.Value; } }
        public int RewardAmount { set { rewardAmountData.Value = value; } get { return rewardAmountData.Value; } }

        SecureFloat targetData = new SecureFloat();
        SecureFloat progressData = new SecureFloat();
        ProtectedInt rewardTypeData = new ProtectedInt();
        ProtectedInt rewardAmountData = new ProtectedInt();

        bool isRewardGiven = false;

        public Mission()
        {
            Info = null;

            Target = 0;
            Progress = 0;
            IsCompleted = false;

            RewardType = 0;
            RewardAmount = 0;

            isRewardGiven = false;
        }

        /// <summary>
        /// A Target of exactly 1 is treated as a one-step mission and shows no counter. Otherwise
        /// "#0" prints whole numbers, as in "&lt; 2 / 5 &gt;".
        /// </summary>
        public virtual string GetDesc() {   if ( IsCompleted == true ) return GameContext.GetLocalizeString(Info.Text) + "\n< " + GameContext.GetLocalizeString("#MISSION_COMPLETED") + " >";

                                            if ( Target == 1.0f ) return GameContext.GetLocalizeString(Info.Text);
                                            else return GameContext.GetLocalizeString(Info.Text) + "\n< " + Progress.ToString("#0") + " / " + Target.ToString("#0") + " >";}

        /// <summary>
        /// MissionUpdateArgs.MissionId is compared with Info.Code, the mission kind, not with a row
        /// id.
        /// </summary>
        public virtual void UpdateInfo(int missionTypeNumber, float value)
        {
            if (IsCompleted == true) return;
            if ( Info == null ) return;
            if (missionTypeNumber != Info.Code) return;
            
            // Code 22 reports an absolute value, which replaces Progress; all other codes
            // accumulate. For example, with Target 3 and Progress 2, adding 2 gives 4, which is
            // clamped to 3 and marks the mission completed.
            if (missionTypeNumber == 22) Progress = value;
            else Progress += value;

            if (Target <= Progress)
            {
                Progress = Target;
                IsCompleted = true;
            }
        }

		public virtual void RandomConditionValue() { Target = 1; }
        /// <summary>
        /// Range(0, 10) yields 0 to 9. Values 0 to 3 (four in ten) give type 1 with 5 to 10, and
        /// the rest give type 0 with 300 to 600 in steps of 10. Code 18 always gives type 1 with 5.
        /// </summary>
        public virtual void RandomReward() { int num = UnityEngine.Random.Range(0, 10);  
                                             if (Info.Code == 18) { RewardType = 1; RewardAmount = 5; }
                                             else if (num < 4) {  RewardType = 1; RewardAmount = UnityEngine.Random.Range(5, 11);}    
                                             else { RewardType = 0; RewardAmount = UnityEngine.Random.Range(30, 61) * 10; }  }
        
        public virtual void Touch() { }
         
        // Give Reward
        
		public void GiveReward()
		{
			// Pays only once per mission, and only after completion. A RewardType other than 0 or
			// 1 credits nothing but still saves and sets the flag.
			if ( IsCompleted == false ) return;
            if (isRewardGiven == true) return;

			if ( RewardType == 0 ) GameContext.Options.CoinCount += RewardAmount;
			else if ( RewardType == 1 ) GameContext.Options.GemBalance += RewardAmount;

			GameContext.Options.Save();
            isRewardGiven = true;
		}
    }

    public partial class DescriptionTextBuilder : Mission
    {
        /// <summary>
        /// The localized text is used as a format string. {0} gets TargetInt when the mission is
        /// completed or has a counter, and ProgressInt when Target is 1.
        /// </summary>
        public override string GetDesc() { string desc = GameContext.GetLocalizeString(Info.Text);

                                           if (IsCompleted == true) return string.Format(desc + "\n< " + GameContext.GetLocalizeString("#MISSION_COMPLETED") + " >", TargetInt);
                                           else if (Target == 1.0f) return string.Format(desc, ProgressInt);
                                           else return string.Format(desc + "\n< " + ProgressInt.ToString("#0") + " / " + TargetInt.ToString("#0") + " >", TargetInt); }

        /// <summary>
        /// Target keeps the 0 set by the constructor.
        /// </summary>
        public override void RandomConditionValue() { } // 설정된 조건치는 무시!.
    }
}
