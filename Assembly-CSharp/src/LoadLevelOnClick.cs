using UnityEngine;

/// <summary>
/// Sample script showing how easy it is to implement a level loader with it.
/// </summary>

[AddComponentMenu("NGUI/Examples/Load Level On Click")]
public class LoadLevelOnClick : MonoBehaviour
{
    public string LevelName;

    void OnClick ()
    {
        // A null or empty name does nothing rather than trying to load a scene.
        if (!string.IsNullOrEmpty(LevelName))
            Application.LoadLevel(LevelName);
    }
}
