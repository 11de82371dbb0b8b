/*
 * Counts down a lifetime each physics step and, when it runs out, passes its own GameObject to
 * CacheManager.DestroyResource with a path read in Start from the TagPrefabDestroyer on the same
 * object. OnEnable restarts the countdown from defaultDuration.
 */
using UnityEngine;

public class ResourceTimer : MonoBehaviour
{
    public float defaultDuration;

    private float remainingTime;

    private string resourcePath = string.Empty;

    public float Duration
    {
        set
        {
            this.defaultDuration = value;
            this.remainingTime = value;
        }
    }

    /// <summary>
    /// Changes only the current countdown; the next OnEnable resets it to defaultDuration.
    /// </summary>
    public void ForceDestroyDelay(float a)
    {
        this.remainingTime = a;
    }

    public void ForceDestroy()
    {
        this.remainingTime = 0f;
        CacheManager.Instance.DestroyResource(this.resourcePath, base.gameObject, 0f);
    }

    private void FixedUpdate()
    {
        // Exactly zero means idle, so a zero defaultDuration never destroys the object.
        if (this.remainingTime == 0f)
        {
            return;
        }
        this.remainingTime -= UnityEngine.Time.deltaTime;
        if (this.remainingTime <= 0f)
        {
            // Setting the time to zero makes the check above skip later steps, so destruction is
            // requested once.
            this.remainingTime = 0f;
            CacheManager.Instance.DestroyResource(this.resourcePath, base.gameObject, 0f);
        }
    }

    private void OnDisable()
    {
    }

    private void OnEnable()
    {
        this.remainingTime = this.defaultDuration;
    }

    private void Start()
    {
        this.resourcePath = base.GetComponent<TagPrefabDestroyer>().resourcePath;
    }
}
