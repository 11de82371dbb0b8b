/*
 * Plays the child Animation's "idle" clip as a base and, at random intervals, cross-fades in the
 * other clips whose names start with "idle"; it removes itself if no Animation or no such extra
 * clip exists.
 */
using UnityEngine;
using System.Collections.Generic;

#region Uianims
[AddComponentMenu("NGUI/Examples/Play Idle Animations")]
public class IdleAnimationPlayer : MonoBehaviour
{
	Animation _animation;
	List<AnimationClip> _idleClips = new List<AnimationClip>();
	AnimationClip _animationClip;
	float _nextIdle = 0f;
	int _lastIdle = 0;

	void Start(){
		_animation = GetComponentInChildren<Animation>();

		if(_animation == null){
			Destroy(this);
			return;
		}
		foreach( AnimationState state in _animation){
			if(state.clip.name == "idle"){
				state.layer = 0;
				_animationClip = state.clip;
				_animation.Play(_animationClip.name);
			}else if(state.clip.name.StartsWith("idle")){
				// Layer 1 puts the extra idles above the base clip on layer 0.
				state.layer = 1;
				_idleClips.Add(state.clip);
			}
		}
		if(_idleClips.Count == 0){
			Destroy(this);
		}
	}

	void Update(){
		if(_nextIdle < Time.time){
			if(_idleClips.Count == 1){
				AnimationClip idle = _idleClips[0];
				_nextIdle = Time.time + idle.length + Random.Range(5f,15f);
				_animation.CrossFade(idle.name);
			}else{
			
				// The int Range excludes its upper bound: with 3 clips it returns 0 or 1, and a
				// repeat of the last pick steps forward one, wrapping to 0.
				int next = Random.Range(0,_idleClips.Count - 1);
				if(_lastIdle == next){
					next++;
					if(next >= _idleClips.Count){
						next	=	0;
					}
				}

				_lastIdle = next;
				AnimationClip idle = _idleClips[next];
				_nextIdle = Time.time + idle.length + Random.Range(2f,8f);
				_animation.CrossFade(idle.name);
			}
		}
	}
}
#endregion
