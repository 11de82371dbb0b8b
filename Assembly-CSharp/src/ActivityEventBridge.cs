/// <summary>
/// Subscribes OnActivityResult to the hub's StatusUpdated event when Start runs; every method other
/// than Start has an empty body.
/// </summary>
public class ActivityEventBridge : UnityEngine.MonoBehaviour {
    private void OnStop() {
    }
    private void OnActivityResult(StatusRecord record) {
    }
    private void OnStart() {
    }
    private void Start() {
        MonoSingleton<HubContext>.LegacyInstance.StatusUpdated += new System.Action<StatusRecord>(OnActivityResult);
    }
    private void OnNewIntent() {
    }
}
