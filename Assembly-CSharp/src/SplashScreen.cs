/*
 * Plays the logo splash and, in parallel, pushes the first character of every GameInfo.strbyid
 * value through the Model label in small batches. CoFadeOut hides the panel after about 3.5
 * seconds, then waits for CoLoadText to set textLoaded before showing TitlePanel.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class SplashScreen : UiPanel
{
    public UILabel Model;
    private bool textLoaded;

    public override void Awake()
    {
        base.Awake();
        Application.runInBackground = true;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void OnEnable()
    {
        // Stopping by name before starting keeps a re-enable from running a second copy.
        StopCoroutine("CoFadeOut");
        StartCoroutine("CoFadeOut");
        if (!textLoaded)
        {
            StopCoroutine("CoLoadText");
            StartCoroutine("CoLoadText");
        }
    }

    IEnumerator CoFadeOut()
    {
        yield return new WaitForSeconds(0.5f);
        SoundManager.Instance.PlaySND("Logo", 0f);
        yield return new WaitForSeconds(3f);
        Hide();
        // Polls every half second, so TitlePanel appears only once loading finishes.
        while (!textLoaded)
        {
            yield return new WaitForSeconds(0.5f);
        }
        UiPanel.Show("TitlePanel");
    }

    IEnumerator CoLoadText()
    {
        yield return new WaitForSeconds(0.2f);
        var builder = new StringBuilder();
        foreach (var entry in GameInfo.strbyid)
        {
            if (entry.Value.Length > 0)
            {
                builder.Append(entry.Value[0]);
            }
            // Once a batch exceeds 20 characters (21), it is shown, the builder is emptied, and
            // the coroutine yields about one frame.
            if (builder.Length > 20)
            {
                Model.text = builder.ToString();
                builder.Remove(0, builder.Length);
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }
        Model.text = builder.ToString();
        builder.Remove(0, builder.Length);
        yield return new WaitForSeconds(Time.deltaTime);
        Model.text = string.Empty;
        yield return new WaitForSeconds(Time.deltaTime);
        textLoaded = true;
    }
}
