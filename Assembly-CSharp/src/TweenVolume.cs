/*
 * Fades an AudioSource's volume as a tween: the base tweener calls OnUpdate with a progress
 * factor, which blends FromValue toward ToValue and writes the result through Volume. Begin starts
 * a tween from the current volume, and starts playback when the target is above zero. Volume reads
 * and writes go through Source, which looks up the component once and caches it.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("NGUI/Tween/Tween Volume")]
public class TweenVolume : UITweener
{
    [Range(0f, 1f)]
    public float FromValue = 1f;

    [Range(0f, 1f)]
    public float ToValue = 1f;

    private AudioSource cachedSource;

    public AudioSource Source
    {
        get
        {
            if (this.cachedSource == null)
            {
                this.cachedSource = base.GetComponent<AudioSource>();
                if (this.cachedSource == null)
                {
                    this.cachedSource = base.GetComponent<AudioSource>();
                    if (this.cachedSource == null)
                    {
                        // With no AudioSource found, the tween turns itself off and the getter
                        // returns null.
                        base.enabled = false;
                    }
                }
            }
            return this.cachedSource;
        }
    }

    [Obsolete("Use 'value' instead")]
    public float LegacyVolume
    {
        get
        {
            return this.Volume;
        }
        set
        {
            this.Volume = value;
        }
    }

    public float Volume
    {
        get
        {
            // Reads 0 when there is no source.
            return (!(this.Source != null)) ? 0f : this.cachedSource.volume;
        }
        set
        {
            if (this.Source != null)
            {
                this.cachedSource.volume = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Linear blend, e.g. factor 0.25 from 1 to 0 gives 0.75.
        this.Volume = this.FromValue * (1f - factor) + this.ToValue * factor;
        // Sources at 0.01 or quieter are disabled, so a fade to zero ends with the source off.
        this.cachedSource.enabled = (this.cachedSource.volume > 0.01f);
    }

    public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
    {
        TweenVolume tween = UITweener.Begin<TweenVolume>(go, duration);
        tween.FromValue = tween.Volume;
        tween.ToValue = targetVolume;
        if (targetVolume > 0f)
        {
            tween.Source.enabled = true;
            tween.Source.Play();
        }
        return tween;
    }

    public override void SetStartToCurrentValue()
    {
        this.FromValue = this.Volume;
    }

    public override void SetEndToCurrentValue()
    {
        this.ToValue = this.Volume;
    }
}
