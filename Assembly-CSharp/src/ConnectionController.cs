using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using MessageDef;

public partial class ConnectionController : MonoBehaviour
{
    #region Manager Singleton
    private static ConnectionController instance = null;
    /// <summary>
    /// This uses an existing controller in the scene, or creates one on a new GameObject if none is
    /// found.
    /// </summary>
    public static ConnectionController Instance{
        get{
            if(instance == null){
				instance = FindObjectOfType(typeof(ConnectionController)) as ConnectionController;
                if(instance == null){
                    GameObject singletone_object = new GameObject("LoginManager");
					instance = singletone_object.AddComponent<ConnectionController>();
                }
            }
            return instance;
        }
    }
	#endregion

	public enum ProgressStep
	{
		None = 0,
		Connecting,
		Login,
		GetPlayerInfo,
		GetUpgradeStats,
		GetItems,
		GetMaterials,
		GetSkills,
		GetCharacteristics,
		GetTickets,
		GetDateContents,
		Completed
	}

	private delegate IEnumerator EnumeratorFactory();

	#region private
	private int stepIndex = 0;
	private ProgressStep currentStep;
	private List<ProgressStep> stepOrder = new List<ProgressStep>();

	private List<EnumeratorFactory> stepRoutines = new List<EnumeratorFactory>();
    private IEnumerator Progress_None()
	{
		yield return null;
	}

	private IEnumerator Progress_Connecting()
	{
		return ConnectingProgress();
	}

    private IEnumerator Progress_Login()
	{
        return new LoginCoroutine();
	}

    private IEnumerator Progress_GetPlayerInfo()
	{
        return new PlayerInfoCoroutine();
	}

	private IEnumerator Progress_GetUpgradeStats()
	{
		return new UpgradeStatsCoroutine();
	}

	private IEnumerator Progress_GetItems()
	{
		return new ItemsLoadCoroutine();
	}

	private IEnumerator Progress_GetMaterials()
	{
		return new MaterialsLoadCoroutine();
	}

	private IEnumerator Progress_GetSkills()
	{
		return new SkillsLoader();
	}

    private IEnumerator Progress_GetCharacteristics()
    {
        return new CharacteristicsRoutine();
    }

    private IEnumerator Progress_GetTickets()
    {
        yield return null;
    }

    private IEnumerator Progress_GetDateContents()
	{
		yield return null;
	}

	private IEnumerator Progress_Completed()
	{
#if FOREIGN_MENU
        if (_MasterGameClient.Adaptor == ConnectionController.Instance)
            DataManager.mpm.AddBackOfficeData();

        MenuSceneManager.mpInstance.StartMainMenu();
        instance.CompletedStep(ProgressStep.Connecting);
#endif
        new GameObject("SceneLoader").AddComponent<SceneLoader>();
		yield return null;
	}

    public void CompletedStep(ProgressStep progress)
    {
        // A report for any step other than the current one is ignored, so late or repeated reports
        // cannot skip ahead.
        if (CurrentStep == progress)
            _Next();
    }
	#endregion

	#region Unity
	void OnEnable()
	{
        #region stepOrder
        // stepOrder holds the run sequence and starts at Connecting, so stepIndex 0 means
        // Connecting, not None. These lists are appended to on every enable and never cleared.
        stepOrder.Add(ProgressStep.Connecting);
        stepOrder.Add(ProgressStep.Login);
        stepOrder.Add(ProgressStep.GetPlayerInfo);
        stepOrder.Add(ProgressStep.GetUpgradeStats);
		stepOrder.Add(ProgressStep.GetItems);
		stepOrder.Add(ProgressStep.GetMaterials);
		stepOrder.Add(ProgressStep.GetSkills);
        stepOrder.Add(ProgressStep.GetCharacteristics);
        stepOrder.Add(ProgressStep.GetTickets);
        stepOrder.Add(ProgressStep.GetDateContents);
		stepOrder.Add(ProgressStep.Completed);
        #endregion

        #region stepRoutines
        // Routines are indexed by the enum's numeric value, so this list must follow the enum's
        // declaration order with None at index 0. For example, GetItems is 5 and runs
        // stepRoutines[5], Progress_GetItems.
        stepRoutines.Add(Progress_None);
        stepRoutines.Add(Progress_Connecting);
        stepRoutines.Add(Progress_Login);
        stepRoutines.Add(Progress_GetPlayerInfo);
        stepRoutines.Add(Progress_GetUpgradeStats);
        stepRoutines.Add(Progress_GetItems);
        stepRoutines.Add(Progress_GetMaterials);
        stepRoutines.Add(Progress_GetSkills);
        stepRoutines.Add(Progress_GetCharacteristics);
        stepRoutines.Add(Progress_GetTickets);
        stepRoutines.Add(Progress_GetDateContents);
        stepRoutines.Add(Progress_Completed);
        #endregion
    }

	void OnAskDisconnect(int button_index)
    {
        // Buttons 0 and 1 return to the logo scene, and any other index quits the application.
        if(button_index == 0 || button_index == 1){
			GameContext.LoadLogoScene();
        } else {
            Application.Quit();
        }
    }
	#endregion

	#region Coroutine
	public void StartProgress()
	{
		// Restarting always begins from the first entry of stepOrder.
		stepIndex = 0;
		currentStep = stepOrder[stepIndex];
        StartCoroutine(stepRoutines[(int)currentStep].Invoke());
	}

	public ProgressStep CurrentStep
	{
		get {
			return currentStep;
		}
	}

	private void _Next()
	{
		// Once the last entry, Completed, is reached, further advances do nothing and the current
		// step stays Completed.
		if (stepOrder.Count <= stepIndex + 1)
			return;

		stepIndex++;
		currentStep = stepOrder[stepIndex];
		StartCoroutine(stepRoutines[(int)currentStep].Invoke());
	}
    #endregion
}
