/*
 * Loads the FurForest scene half a second after a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class DelayedSceneLoader : MonoBehaviour {

    private void LvlChange()
	{
		Application.LoadLevel("FurForest");		
	}

    private void OnTriggerEnter2D(Collider2D col)
	{
		if(col.gameObject.tag == "Player")
			Invoke("LvlChange", 0.5f);
	}
}
