/*
 * Base for background effects spawned from a prefab and bound to an owner transform. The first
 * Awake stores the camera's original background colour in a shared static. Each SetBackgroundColor
 * call raises a shared counter, and each Stop lowers it.
 */
using UnityEngine;

public abstract class BackgroundEffect : MonoBehaviour
{
    static Color? mBackgroundColor;
    /// <summary>
    /// Shared by all effects; counts SetBackgroundColor calls minus Stop calls.
    /// </summary>
    static int mRefCount = 0;

    protected Transform Anchor
    { get; private set; }

    public static BackgroundEffect Create(BackgroundEffect prefab, Transform owner)
    {
        var effect = (BackgroundEffect)GameObject.Instantiate(prefab);
        effect.Anchor = owner;

        return effect;
    }
    public static void SetBackgroundColor( Color color )
    {
        mRefCount ++;
        Camera.main.backgroundColor = color;
    }
    static void ResetBackgroundColor()
    {
        mRefCount --;
        // Restores the stored colour once the count reaches zero or below, and only if a colour
        // was captured.
        if( mRefCount <= 0 && mBackgroundColor != null ){
            Camera.main.backgroundColor = mBackgroundColor.GetValueOrDefault();
        }
    }

    void Awake()
    {
        if( ! mBackgroundColor.HasValue ){
            mBackgroundColor = Camera.main.backgroundColor;
        }
    }
    protected virtual void Start()
    {
    }
    protected virtual void Update()
    {
    }
    public virtual void Stop()
    {
        Destroy(gameObject);
        ResetBackgroundColor();
    }
}
