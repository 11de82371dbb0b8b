/*
 * Reads keyboard and axis input, packs it each frame into action flags sent to the PlayerCharacter
 * on the same object, and in the physics step writes the horizontal direction into shared
 * GameContext state.
 */
using UnityEngine;
using AnimatedPixelPack;

[RequireComponent(typeof(Character))]
public class PlayerInput : MonoBehaviour
{
	private PlayerCharacter playersControl;
	private Vector2 horVec = new Vector2();

	private void Start()
	{
		this.playersControl = base.GetComponent<PlayerCharacter>();
	}

	private void Update()
	{
		// Flags are rebuilt from zero every frame, so an action is sent only while its input is
		// present.
		PlayerCharacter.ActionFlags actions = (PlayerCharacter.ActionFlags)0;
		actions |= ((Input.GetAxisRaw("Vertical") < 0f) ? PlayerCharacter.ActionFlags.CROUCH : 0);
		actions |= ((Input.GetAxisRaw("Vertical") < 0f) ? PlayerCharacter.ActionFlags.SUPERHERO : 0);
		actions |= (Input.GetButtonDown("Jump") ? PlayerCharacter.ActionFlags.JUMP : 0);
		// Jump with down held sets JUMP, DOWNJUMP and CROUCH together.
		actions |= ((Input.GetButtonDown("Jump") && Input.GetAxisRaw("Vertical") < 0f) ? PlayerCharacter.ActionFlags.DOWNJUMP : 0);
		// While F is held, B is not checked, so WEAPONTYPE1 and WEAPONTYPE2 never appear together.
		if (Input.GetKey(KeyCode.F))
		{
			actions |= (Input.GetKey(KeyCode.F) ? PlayerCharacter.ActionFlags.WEAPONTYPE1 : 0);
		}
		else
		{
			actions |= (Input.GetKey(KeyCode.B) ? PlayerCharacter.ActionFlags.WEAPONTYPE2 : 0);
		}
		actions |= (Input.GetKey(KeyCode.T) ? PlayerCharacter.ActionFlags.WEAPONTYPE3 : 0);
		actions |= (Input.GetKey(KeyCode.R) ? PlayerCharacter.ActionFlags.WEAPONTYPE4 : 0);
		actions |= (Input.GetKey(KeyCode.E) ? PlayerCharacter.ActionFlags.WEAPONTYPE5 : 0);
		actions |= (Input.GetKey(KeyCode.G) ? PlayerCharacter.ActionFlags.WEAPONTYPE6 : 0);
		this.playersControl.Perform(actions, false);
	}

	private void FixedUpdate()
	{
		horVec.x = Input.GetAxis("Horizontal");

		if (horVec.x != 0f)
		{
			GameContext.IsPaused = true;
			// Any nonzero value counts; for example, -0.2 gives -1.
			GameContext.TouchPosition.x = 0f < horVec.x ? 1f : -1f;
		}
		else
		{
			GameContext.IsPaused = false;
		}
	}
}
