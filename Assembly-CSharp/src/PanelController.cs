/*
 * Runs a panel through a delay-then-animate sequence. Each enable resets it to idle, which waits
 * stateDelay seconds. The playing state then passes eased progress from easeCurve to the
 * overridable hooks until fadeDuration elapses, and the panel stops in the end state. isActive
 * picks whether Update or FixedUpdate ticks the machine, and the timer's leftover from idle
 * carries into playing.
 */
using UnityEngine;

public class PanelController : MonoBehaviour
{	
    public const string StateIdle = "eS_Idle";
    public const string StatePlaying = "eS_Playing";
    public const string StateEnd = "eS_End";
    public AnimationCurve easeCurve = new AnimationCurve(
        new Keyframe(0.0f, 0.0f, 0.0f, 1.0f),
        new Keyframe(1.0f, 1.0f, 1.0f, 0.0f));
    public float fadeDuration;
    public float stateDelay;
    private StateMachine stateMachine = new StateMachine();
    public bool isActive = true;
    private float timer;
    
    public virtual void Awake()
    {
        stateMachine.AddState("eS_Idle", new StateMachine.StateAction(FSM_eS_Idle_start), new StateMachine.StateAction(FSM_eS_Idle_run), null);
        stateMachine.AddState("eS_Playing", new StateMachine.StateAction(FSM_eS_Playing_start), new StateMachine.StateAction(FSM_eS_Playing_run), null);
        stateMachine.AddState("eS_End", new StateMachine.StateAction(FSM_eS_End_start), null, null);
    }
    
    public virtual void OnAnimationStart()
    {
    }
    
    public virtual void OnAnimationRun(float a)
    {
    }
    
    private void OnEnable()
    {
        stateMachine.NextState = "eS_Idle";
        timer = 0.0f;
    }
    
    private void OnDisable()
    {
    }
    
    /// <summary>
    /// With isActive false the machine ticks once per rendered frame; with it true it ticks per
    /// physics step instead, where Time.deltaTime gives the fixed step.
    /// </summary>
    private void Update()
    {
        if ( ! isActive)
        {
            stateMachine.Run();
        }
    }
    
    private void FixedUpdate()
    {
        if (isActive)
        {
            stateMachine.Run();
        }
    }
    
    private void FSM_eS_Idle_start()
    {
        timer = 0.0f;
        if (stateDelay <= 0.0f)
        {
            stateMachine.NextState = "eS_Playing";
        }
    }
    
    private void FSM_eS_Idle_run()
    {
        if (0.0f < stateDelay)
        {
            timer += Time.deltaTime;
            if (stateDelay <= timer)
            {
                // Keeps the overshoot so playing starts slightly advanced: a delay of 0.5 with the
                // timer at 0.52 leaves 0.02.
                timer -= stateDelay;
                stateMachine.NextState = "eS_Playing";
            }
        }
    }
    
    private void FSM_eS_Playing_start()
    {
        OnAnimationStart();
    }
    
    private void FSM_eS_Playing_run()
    {
        timer += Time.deltaTime;
        // A fadeDuration of zero or less ends on the first tick, so the division below is never
        // reached with it.
        if (fadeDuration <= timer)
        {
            OnAnimationRun(easeCurve.Evaluate(1.0f));
            stateMachine.NextState = "eS_End";
        }
        else
        {
            OnAnimationRun(easeCurve.Evaluate((timer / fadeDuration)));
        }
    }
    
    private void FSM_eS_End_start()
    {
    }
}
