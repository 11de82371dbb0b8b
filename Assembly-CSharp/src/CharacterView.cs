/*
 * Dresses a sprite-based character from a loaded costume sheet and makes it trail a target. Update
 * aims one unit above FollowTarget, turns the animator to face the target, and moves toward it.
 * Speed builds while far and decays while near, with a small vertical sine bob on top. FixedUpdate
 * keeps the animator in its flying state each physics step; Init starts the idle clip and picks a
 * random costume.
 */
using System;
using UnityEngine;

public class CharacterView : TagPrefabDestroyer
{
	public Animator CharacterAnimator;
	public SpriteRenderer HatRenderer;
	public SpriteRenderer HairRenderer;
	public SpriteRenderer FaceRenderer;
	public SpriteRenderer ChestRenderer;
	public SpriteRenderer ArmRenderer;
	public SpriteRenderer LegRenderer;
	public SpriteRenderer WeaponRenderer;
	public SpriteRenderer ShieldRenderer;
	[HideInInspector]
	public Transform FollowTarget;
	private Vector3 offset = Vector3.zero;
	private Vector3 followOffset = new Vector3(0f, 1f, 0f);
	private Vector3 bobAmplitude = new Vector3(0f, 0.005f, 0f);
	private bool isResting;
	private float moveSpeed;
	public void SetCostume(int costumeId)
	{
		Sprite[] sprites = ResourceLoader.Instance.LoadAll<Sprite>("Sprites/Costume_" + costumeId);
		// An empty sheet leaves every renderer unchanged; a non-empty sheet needs at least 11
		// sprites, since index 10 is read.
		if (sprites.Length <= 0)
		{
			return;
		}
		HatRenderer.enabled = true;
		HatRenderer.sprite = sprites[8];
		HairRenderer.enabled = true;
		HairRenderer.sprite = sprites[1];
		FaceRenderer.enabled = true;
		FaceRenderer.sprite = sprites[0];
		ChestRenderer.enabled = true;
		ChestRenderer.sprite = sprites[9];
		ArmRenderer.enabled = true;
		ArmRenderer.sprite = sprites[2];
		LegRenderer.enabled = true;
		LegRenderer.sprite = sprites[10];
		WeaponRenderer.enabled = true;
		WeaponRenderer.sprite = sprites[5];
		ShieldRenderer.enabled = true;
		ShieldRenderer.sprite = sprites[4];
	}
	private void Update()
	{
		if (null != FollowTarget)
		{
			offset = FollowTarget.localPosition + followOffset - base.transform.localPosition;
			// Zeroing z keeps the distance checks below in the plane.
			offset.z = 0f;
			if ((GameContext.ClientHandler.IsHuntMode() && !GameContext.ClientHandler.IsPlaying()) || (GameContext.ClientHandler.IsIceDungeon() && !GameContext.ClientHandler.IsPlaying()) || (GameContext.ClientHandler.IsBossMode() && !GameContext.ClientHandler.bossStarted))
			{
				// While these modes have not started, only vertical following happens and the
				// character faces right.
				offset.x = 0f;
			}
			if (offset.x < 0f)
			{
				CharacterAnimator.transform.localEulerAngles = new Vector3(0f, -180f, 0f);
			}
			else
			{
				CharacterAnimator.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			}
			// A squared distance of 3 means roughly 1.73 units away.
			if (3f < offset.sqrMagnitude)
			{
				if (!isResting)
				{
					// Speed grows by 2 per second up to 1.7, so from the 0.2 floor it takes 0.75
					// seconds to peak.
					moveSpeed += Time.deltaTime * 2f;
					if (1.7f < moveSpeed)
					{
						moveSpeed = 1.7f;
					}
					base.transform.localPosition += offset * Time.deltaTime * moveSpeed;
					base.transform.localPosition += bobAmplitude * Mathf.Sin(Mathf.PI * Time.time) * moveSpeed;
				}
				else
				{
					// The first far frame after resting only clears the flag, so movement resumes
					// one frame later.
					isResting = false;
				}
			}
			else
			{
				if (!isResting)
				{
					isResting = true;
				}
				moveSpeed -= Time.deltaTime * 2f;
				if (moveSpeed < 0.2f)
				{
					moveSpeed = 0.2f;
				}
				// Within about 0.84 units the character stops closing in and only bobs.
				if (0.7f < offset.sqrMagnitude)
				{
					base.transform.localPosition += offset * Time.deltaTime * moveSpeed;
				}
				base.transform.localPosition += bobAmplitude * Mathf.Sin(Mathf.PI * Time.time);
			}
		}
	}
	public void Init()
	{
		CharacterAnimator.Play("Idle");
		// The integer overload excludes 30, so costumes 1 to 29 are chosen.
		SetCostume(UnityEngine.Random.Range(1, 30));
	}
	private void FixedUpdate()
	{
		CharacterAnimator.SetBool("IsGrounded", false);
		CharacterAnimator.SetBool("IsFly", true);
	}
	public void TriggerAction(string triggerName, bool unused = true)
	{
		if (null == CharacterAnimator)
		{
			return;
		}
		// The second parameter is ignored.
		CharacterAnimator.SetTrigger(triggerName);
	}
}
