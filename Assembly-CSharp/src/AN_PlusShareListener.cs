/*
 * Turns a string result into a PlusShareResult and hands it to one attached callback.
 */
using UnityEngine;

public class AN_PlusShareListener:MonoBehaviour {

	private BuilderCallback builderCallback =  delegate(PlusShareResult a) {};

    public delegate void BuilderCallback(PlusShareResult result);

    public void AttachBuilderCallback(BuilderCallback callback) {
        // Replaces rather than adds, so only the latest callback is kept.
        builderCallback = callback;
    }

    private void OnPlusShareCallback(string res) {
        PlusShareResult result = new PlusShareResult(bool.Parse(res));
        builderCallback(result);
    }

}
