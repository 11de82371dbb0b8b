/*
 * Shows a UI text label under a canvas that drifts upward, sways around its spawn x and fades out,
 * then destroys itself. Create caches the Text component that Update recolours.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingText2 : MonoBehaviour
{
    private Text text;
    private float elapsed;
    private float startX;
    public float Lifetime = 5f;
    public float RiseSpeed = 1f;
    public float WaveCount = 3f;
    public float WaveAmplitude = 1f;

    public FloatingText2()
    {
    }

    public static FloatingText2 Create(FloatingText2 prefab, Canvas canvas, Vector3 position, string message)
    {
        FloatingText2 instance = Object.Instantiate<FloatingText2>(prefab);
        Transform instanceTransform = instance.transform;
        instanceTransform.SetParent(canvas.transform, false);
        instance.transform.position = position;
        instance.text = instance.GetComponent<Text>();
        instance.text.text = message;
        return instance;
    }

    private void Start()
    {
        // Read after Create has placed the object, so the sway centres on the spawn point.
        this.startX = base.transform.position.x;
    }

    private void Update()
    {
        // With RiseSpeed 2 and Lifetime 5, the label lasts 2.5 seconds.
        this.elapsed += Time.deltaTime * this.RiseSpeed;
        // Phase runs from 0 to WaveCount·π, so WaveCount 3 gives one and a half sine cycles.
        float x = this.startX + (Mathf.Sin(this.elapsed / this.Lifetime * this.WaveCount * Mathf.PI) * this.WaveAmplitude);
        // Rise is one unit per second, unaffected by RiseSpeed.
        float y = base.transform.position.y + Time.deltaTime;
        Vector3 newPosition = new Vector3(x, y, base.transform.position.z);
        base.transform.position = newPosition;
        Color color = this.text.color;
        // Alpha falls linearly; elapsed 2.5 of 5 gives 0.5.
        color.a = 1f - (this.elapsed / this.Lifetime);
        this.text.color = color;
        if (this.elapsed >= this.Lifetime)
        {
            Object.Destroy(base.gameObject);
        }
    }
}
