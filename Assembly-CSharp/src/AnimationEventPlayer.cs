/*
 * Starts the "Swing" state on this object's Animator as soon as the component starts.
 */
using UnityEngine;

public class AnimationEventPlayer : MonoBehaviour
{
    void Start()
    {
    	var animator = GetComponent<Animator>();
    	animator.Play("Swing");
	}
    void Update()
    {
    }
}
