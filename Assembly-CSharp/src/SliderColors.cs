using UnityEngine;

/// <summary>
/// This example illustrates a typical slider bar conditional color example.
/// For example, Player health or any RPG.
/// </summary>

[AddComponentMenu("NGUI/Examples/Slider Colors")]
public class SliderColors : MonoBehaviour
{
	/// <summary>
	/// Widget whose color will be changed.
	/// </summary>

	public UISprite Target;

	/// <summary>
	/// Colors the slider will be changing through.
	/// </summary>

	public Color[] Gradient = new Color[] { Color.red, Color.yellow, Color.green};

	UIProgressBar sliderBar;
	UIBasicSprite progressBar;

	void Start()
	{
		sliderBar = GetComponent<UIProgressBar>();
		progressBar = GetComponent<UIBasicSprite>();
		Update();
	}

	void Update ()
	{
		// Nothing to work with? We're done.
		if (Target == null || Gradient.Length == 0) return;

		// Figure out the percentage and the color to go along with it
		float val = (sliderBar != null) ? sliderBar.value : progressBar.value;
		// Maps the fill onto colour positions: with three colours, 0.75 becomes 1.5, a halfway
		// blend of yellow and green.
		val *= (Gradient.Length - 1);

		int index = Mathf.FloorToInt(val);
		// A negative fill gives a negative index and keeps the first colour.
		Color col = Gradient[0];

		if (index >= 0)
		{
			// And blend two of the colors together if we're in the middle somewhere
			if (index + 1 < Gradient.Length)
			{
				float f = val - index;
				col = Color.Lerp(Gradient[index], Gradient[index + 1], f);
			}
			else if (index < Gradient.Length)
			{
				col = Gradient[index];
			}
			else
			{
				// A fill above 1 stays on the last colour.
				col = Gradient[Gradient.Length - 1];
			}
		}

		// Keeps the widget's own transparency.
		col.a = Target.color.a;
		Target.color = col;
	}
}
