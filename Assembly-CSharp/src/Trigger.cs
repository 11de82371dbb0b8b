/*
 * Bundles a label, a Unity object target, an intensity and free-form data, and passes itself to a
 * callback when fired.
 */
using UnityEngine;

public class Trigger
{
    private string label = string.Empty;

    public object Data { get; set; }

    public string Label
    {
        get { return this.label; }
        set { this.label = value; }
    }

    /// <summary>
    /// Object resolves to UnityEngine.Object through the using directive.
    /// </summary>
    public Object Target { get; set; }

    public float Intensity { get; set; }

    public ValueCallback<Trigger> OnFired { get; set; }

    public void Fire()
    {
        // The handler receives this instance and can read all its properties.
        this.OnFired.Invoke(this);
    }
}
