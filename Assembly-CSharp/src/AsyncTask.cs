/*
 * Unity component whose game object survives scene loads once Awake runs.
 */
using UnityEngine;

public class AsyncTask : MonoBehaviour
{
  public AsyncTask()
  {
  }

  private void Awake()
  {
    Object.DontDestroyOnLoad(this.gameObject);
  }
}
