/*
 * Moves the tween's target from FromPos to ToPos once: Open starts the move with shake, particles
 * and sound, and FixedUpdate eases it along the curve.
 */
using UnityEngine;

public class PositionEffectPlayer : MonoBehaviour
{
    public TweenPosition Tween;
	public ParticleSystem Particles;

	bool SetOpen;
	float SetTime;
	Vector3 OutSpace=new Vector3(0,0,0);
	

    public void	Open()
	{
		// Calls made while a move is running are ignored, so the timer is not restarted.
		if(SetOpen){
			return;		
		}
		SetOpen = true;
		SetTime = Tween.duration;
		OutSpace = Tween.ToPos - Tween.FromPos;
		Tween.transform.localPosition = Tween.FromPos;
		EffectManager.Instance.ShakeCamera(SetTime);
		Particles.Play ();
		SoundManager.Instance.PlaySND("OpenPillar", 0f);
    }

	void FixedUpdate () {
		if(GameContext.ClientHandler.IsPause())
			return;
		
		if (!SetOpen)
			return;
		
		SetTime -= Time.deltaTime;
		
		if (SetTime <= 0) {
			SetOpen=false;
			SetTime=0;			
		}

		// Progress goes from 0 to 1 as SetTime counts down; with duration 2 and SetTime 0.5, the
		// curve is evaluated at 0.75.
		Tween.transform.localPosition = Tween.FromPos + OutSpace * Tween.animationCurve.Evaluate(1-(SetTime) / Tween.duration);
		
	}

    public void	SetPos(Vector3 pos)
	{
		transform.localPosition = pos;
    }

    public void	Reset()
	{
		Particles.Stop ();
		Tween.transform.localPosition=Tween.FromPos;
    }
}
