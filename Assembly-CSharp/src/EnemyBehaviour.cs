/*
 * Base component for enemy AI that steers a PlayerCharacter body. Each physics step, FixedUpdate
 * sends the pending CurrentAction to the body, resets it to Idle, then calls the overridable Run
 * so a subclass can choose the next action. Subclasses use UpdateAxis to move Velocity.x toward
 * the Input direction and SetDirectionTo to face a target.
 */
using UnityEngine;

public class EnemyBehaviour : MonoBehaviour {

	protected float MaxOffsetX;
	protected PlayerCharacter Body;
	protected UnityEngine.Vector3 Input = UnityEngine.Vector3.zero;
	protected UnityEngine.Vector3 Offset = UnityEngine.Vector3.zero;
	protected UnityEngine.Vector2 Velocity = UnityEngine.Vector2.zero;
	public PlayerCharacter.ActionFlags CurrentAction;
	
	#region for use as Base class
	public virtual void Init(PlayerCharacter aPC) { Body = aPC; }
	public virtual void Run() {}
	public virtual void OnDamage() {}
	public virtual void StartAI() {}
	public void Bind(PlayerCharacter aPC) { Init(aPC); }
	public void Release(PlayerCharacter aPC) { CurrentAction = PlayerCharacter.ActionFlags.Idle; }
	public PlayerCharacter.ActionFlags Flags { get { return CurrentAction; } set { CurrentAction = value; } }
	
	/// <summary>
	/// Moves Velocity.x at 10 units per second toward the sign of Input.x, clamped to plus or minus
	/// MaxOffsetX; with no input it decays toward zero without crossing it, e.g. at deltaTime 0.02
	/// each step changes it by 0.2.
	/// </summary>
	protected void UpdateAxis() 
	{
		if (Input.x < 0.0f) {
			Velocity.x -= UnityEngine.Time.deltaTime * 10.0f;
			Velocity.y = 0.0f;
			if (Velocity.x < -MaxOffsetX) {
				Velocity.x = -MaxOffsetX;
			}
		}
		else if (0.0f < Input.x) {
			Velocity.x += UnityEngine.Time.deltaTime * 10.0f;
			Velocity.y = 0.0f;
			if (MaxOffsetX < Velocity.x) {
				Velocity.x = MaxOffsetX;
			}
		}
		else if (0.0f < Velocity.x) {
			Velocity.x -= UnityEngine.Time.deltaTime * 10.0f;
			if (Velocity.x < 0.0f) {
				Velocity.x = 0.0f;
			}
		}
		else if (Velocity.x < 0.0f) {
			Velocity.x += UnityEngine.Time.deltaTime * 10.0f;
			if (0.0f < Velocity.x) {
				Velocity.x = 0.0f;
			}
		}	
	}
	
	protected void SetDirectionTo(PlayerCharacter to) {
		if (null == to) return;
		UnityEngine.Vector3 dist = to.transform.localPosition - Body.gameObject.transform.localPosition;
		Body.ChangeDirection( (dist.x < 0.0f ? PlayerCharacter.FacingDirection.Left : PlayerCharacter.FacingDirection.Right), false );
	}
	#endregion
	
	/// <summary>
	/// Body must be set through Init or Bind before the first physics step.
	/// </summary>
	private void FixedUpdate()
	{
		Body.Perform(CurrentAction, false);
		CurrentAction = PlayerCharacter.ActionFlags.Idle;
		Run();
	}
}
