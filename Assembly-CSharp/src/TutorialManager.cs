/*
 * Holds a fixed, ordered list of tutorial steps and tracks which one is current, reached through a
 * lazily found or created singleton. Awake fills the list once, OnTutorial resets the index and
 * starts the coroutine, and CheckCondition compares a reported event with the current step and
 * sets the advance flag on a match. Skip stops the coroutine by its string name, so the start and
 * stop calls must use the same name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {
    /// <summary>
    /// A step's list position is its step number; CheckCondition reads only conditionKey and
    /// conditionValue, and timed steps leave both at 0.
    /// </summary>
    public class TutorialStep {
        public string message = string.Empty;
        public int conditionKey;
        public int conditionValue;
        public bool waitForInput = false;
        public Vector3 anchorPosition = Vector3.zero;
        public Vector3 targetPosition = Vector3.zero;
        public float duration;
    }

    private static TutorialManager mInstance;

    private List<TutorialStep> listData = new List<TutorialStep>();

    /// <summary>
    /// First looks for an existing TutorialManager in the scene, and only if none exists creates a
    /// new GameObject and adds one; later calls return the cached reference.
    /// </summary>
    public static TutorialManager Instance {
        get {
            if (mInstance == null) {
                mInstance = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
                if (mInstance == null) {
                    GameObject go = new GameObject("TutorialManager");
                    mInstance = go.AddComponent<TutorialManager>();
                }
            }
            return mInstance;
        }
    }

    /// <summary>
    /// AddComponent runs Awake at once on the new active object, so the list is filled before
    /// Instance returns. Indices 2, 8 and 9 expect key 1 with value 0, and indices 4 and 6 expect
    /// key 1 with value 1.
    /// </summary>
    void Awake () {
        TutorialStep td = null;

        td = new TutorialStep();
        td.message = "#TUTORIAL_MSG_1";
        td.duration = 3f;
        listData.Add(td);

        td = new TutorialStep();
        td.message = "#TUTORIAL_MSG_2";
        td.duration = 2.5f;
        listData.Add(td);

        td = new TutorialStep();
        td.message = "#TUTORIAL_MSG_3";
        td.conditionKey = 1;
        td.conditionValue = 0;
        td.waitForInput = true;
        td.anchorPosition = new Vector3(240, 100, 0);
        td.targetPosition = new Vector3(240, -300, 0);
        listData.Add(td);

        td = new TutorialStep();
        td.message = "#TUTORIAL_MSG_4";
        td.duration = 1.5f;
        listData.Add(td);

        td = new TutorialStep();
        td.message = "#TUTORIAL_MSG_5";
        td.conditionKey = 1;
        td.conditionValue = 1;
        td.waitForInput = true;
        td.anchorPosition = new Vector3(240, 100, 0);
        td.targetPosition = new Vector3(-240, 100, 0);
        listData.Add(td);

        td = new TutorialStep();
        td.message = "#TUTORIAL_MSG_6";
        td.duration = 1.5f;
        listData.Add(td);

        td = new TutorialStep();
        td.message = "#TUTORIAL_MSG_7";
        td.conditionKey = 1;
        td.conditionValue = 1;
        td.waitForInput = true;
        td.anchorPosition = new Vector3(240, 100, 0);
        td.targetPosition = new Vector3(-240, 100, 0);
        listData.Add(td);

        td = new TutorialStep();
        td.message = "#TUTORIAL_MSG_8";
        td.duration = 1.5f;
        listData.Add(td);

        td = new TutorialStep();
        td.message = "#TUTORIAL_MSG_9";
        td.conditionKey = 1;
        td.conditionValue = 0;
        td.waitForInput = true;
        td.anchorPosition = new Vector3(240, 100, 0);
        td.targetPosition = new Vector3(240, -300, 0);
        listData.Add(td);

        td = new TutorialStep();
        td.message = "#TUTORIAL_MSG_10";
        td.conditionKey = 1;
        td.conditionValue = 0;
        td.waitForInput = true;
        td.anchorPosition = new Vector3(240, 100, 0);
        td.targetPosition = new Vector3(240, -300, 0);
        listData.Add(td);

        td = new TutorialStep();
        td.message = "#TUTORIAL_MSG_11";
        td.duration = 2f;
        listData.Add(td);

        td = new TutorialStep();
        td.message = "#TUTORIAL_MSG_12";
        td.duration = 3f;
        listData.Add(td);
    }

    void OnDestroy () {
    }
    	
    /// <summary>
    /// Throws ArgumentOutOfRangeException if step is outside 0 to 11.
    /// </summary>
    public string GetStepMsg() {
        return listData[step].message;
    }
    #region Events
    void OnTutorial() {
        // Both values are reset before the coroutine starts, so a restart begins at the first
        // step.
        step = 0;
        bNext = false;
        StartCoroutine("CoShowAd");
    }
    #endregion
    #region Step
    void NextStep()
    {
        bNext = true;
    }
    int step;
    bool bNext;

    public bool CheckCondition(int argStep, int argCondition)
    {
        // At index 2, CheckCondition(1, 0) returns true and sets bNext, while (1, 1) returns
        // false; at a timed step, (0, 0) also matches. The step index is not changed here.
        if (listData[step].conditionKey == argStep && listData[step].conditionValue == argCondition)
        {
            NextStep();
            return true;
        }
        return false;
    }

    #endregion
    #region ShowText

	IEnumerator CoShowAd()
	{
		yield return new WaitForSeconds(1f);
    }

    public void Skip()
    {
        // Stops only coroutines started through the string overload with this exact name.
        StopCoroutine("CoShowAd");
    }
	#endregion
}
