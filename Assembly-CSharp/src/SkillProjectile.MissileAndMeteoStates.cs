/*
 * Per-skill behaviour for a projectile: "start" methods place and aim it when a state begins, and
 * "run" methods, called each frame, move it along circular, arc, straight or homing paths. When
 * their timers expire, they switch it to "eS_Idle" or a follow-up state. Fields such as timer,
 * range, velocity, startPosition and endPosition are written by a start method and read by the
 * matching run method. Most start methods first call Init, which arms the hit collider, loads the
 * lifetime timer and sets scale, color, sound and effect. In raid mode, client-controlled copies
 * skip local placement and go idle, while the network owner pushes its resolved start position
 * through NetSync and SendUpdateInfo.
 */
using System;
using UnityEngine;

public partial class SkillProjectile : TagPrefabDestroyer
{
	/// <summary>
	/// Plays the projectile normally, then stamps NetSync with the owner id as Sequence, the
	/// owner's TableId as Mode, an active flag and a one-second Duration.
	/// </summary>
	public void HostPlay(long ownerId, PlayerCharacter owner, WeaponConfig projectileTable, bool bCritical = true)
	{
		this.Play(owner, projectileTable, bCritical);
		this.NetSync.Sequence = ownerId;
		this.NetSync.Mode = owner.Stats.TableId;
		this.NetSync.IsActive = true;
		this.NetSync.Duration = 1f;
	}

	/// <summary>
	/// The Play overload below starts with NetSync.Reset, so these NetSync fields must be written
	/// after it, or they would be cleared.
	/// </summary>
	public void HostPlay(long ownerId, PlayerCharacter owner, PlayerCharacter.SkillSlot skillSlot, WeaponConfig projectileTable)
	{
		this.Play(owner, skillSlot, projectileTable);
		this.NetSync.Sequence = ownerId;
		this.NetSync.Mode = owner.Stats.TableId;
		this.NetSync.IsActive = true;
		this.NetSync.Duration = 1f;
	}

	/// <summary>
	/// Collapses character roles into projectile owner kinds: player, guardianPawn and helper count
	/// as player, and enemy1 counts as raidBoss. Any role not listed falls back to enemy.
	/// </summary>
	private SkillProjectile.OwnerKind GetCharacterTypeToOwnerType(PlayerCharacter.CharacterRole characterType)
	{
		switch (characterType)
		{
		case PlayerCharacter.CharacterRole.player:
		case PlayerCharacter.CharacterRole.guardianPawn:
		case PlayerCharacter.CharacterRole.helper:
			return SkillProjectile.OwnerKind.player;
		case PlayerCharacter.CharacterRole.boss:
			return SkillProjectile.OwnerKind.boss;
		case PlayerCharacter.CharacterRole.enemy1:
			return SkillProjectile.OwnerKind.raidBoss;
		case PlayerCharacter.CharacterRole.enemy2:
			return SkillProjectile.OwnerKind.enemy;
		case PlayerCharacter.CharacterRole.enemy3:
			return SkillProjectile.OwnerKind.enemy;
		case PlayerCharacter.CharacterRole.enemy4:
			return SkillProjectile.OwnerKind.enemy;
		}
		return SkillProjectile.OwnerKind.enemy;
	}

	public void Play(PlayerCharacter owner, PlayerCharacter.SkillSlot skillSlot, WeaponConfig projectileTable)
	{
		// Both resets run before _Play, so nothing left from an earlier shot of this object
		// carries over.
		this.NetSync.Reset();
		this.Reset();
		this.canSpawnEffects = true;
		this._Play(owner, skillSlot, projectileTable);
	}

	/// <summary>
	/// Orbits a point: each frame the position is re-anchored one unit above the target, then
	/// offset by range on a circle at angle PI*timer. A full loop takes 2/moveSpeed seconds; for
	/// example, with moveSpeed 1 and timer 0.5 the offset is (0, range). The sign of velocity.x
	/// mirrors the x offset, so the spin direction follows facing.
	/// </summary>
	public void DefaultRound_run()
	{
		this.timer += Time.deltaTime * this.moveSpeed;
		if (null != this.target)
		{
			base.transform.localPosition = this.target.GetTargetPos() + Vector3.up;
		}
		if (0f < this.velocity.x)
		{
			base.transform.localPosition = new Vector3(base.transform.localPosition.x + Mathf.Cos(3.14159274f * this.timer) * this.range, base.transform.localPosition.y + Mathf.Sin(3.14159274f * this.timer) * this.range, base.transform.localPosition.z);
		}
		else
		{
			base.transform.localPosition = new Vector3(base.transform.localPosition.x + Mathf.Cos(3.14159274f * this.timer) * -this.range, base.transform.localPosition.y + Mathf.Sin(3.14159274f * this.timer) * this.range, base.transform.localPosition.z);
		}
	}

	/// <summary>
	/// Armed: circles the target, anchored 0.15 above it, with the phase shifted by half a unit and
	/// y negated. At timer 0.5 with positive velocity.x the offset is (range, 0). Unarmed: no
	/// re-anchoring; a flattened ellipse (y at 0.4 of range) is added onto the current position
	/// while range breathes.
	/// </summary>
	public void RoundHammer_run()
	{
		if (this.isArmed)
		{
			this.timer += Time.deltaTime * this.moveSpeed;
			if (null != this.target)
			{
				base.transform.localPosition = this.target.GetTargetPos() + new Vector3(0f, 0.15f, 0f);
			}
			if (0f < this.velocity.x)
			{
				base.transform.localPosition = new Vector3(base.transform.localPosition.x + Mathf.Cos(3.14159274f * (this.timer - 0.5f)) * this.range, base.transform.localPosition.y + Mathf.Sin(3.14159274f * (this.timer - 0.5f)) * -this.range, base.transform.localPosition.z);
			}
			else
			{
				base.transform.localPosition = new Vector3(base.transform.localPosition.x + Mathf.Cos(3.14159274f * (this.timer - 0.5f)) * -this.range, base.transform.localPosition.y + Mathf.Sin(3.14159274f * (this.timer - 0.5f)) * -this.range, base.transform.localPosition.z);
			}
		}
		else
		{
			this.timer += Time.deltaTime * this.moveSpeed;
			// fadeTimer acts as the rate of change of range here. Flipping its sign at 0.8 and 0.3
			// makes range bounce between those bounds.
			this.range += Time.deltaTime * this.fadeTimer;
			if (0.8f < this.range)
			{
				this.range = 0.8f;
				this.fadeTimer *= -1f;
			}
			else if (this.range < 0.3f)
			{
				this.range = 0.3f;
				this.fadeTimer *= -1f;
			}
			if (0f < this.velocity.x)
			{
				base.transform.localPosition = new Vector3(base.transform.localPosition.x + Mathf.Cos(3.14159274f * this.timer) * this.range, base.transform.localPosition.y + Mathf.Sin(3.14159274f * this.timer) * -this.range * 0.4f, base.transform.localPosition.z);
			}
			else
			{
				base.transform.localPosition = new Vector3(base.transform.localPosition.x + Mathf.Cos(3.14159274f * this.timer) * -this.range, base.transform.localPosition.y + Mathf.Sin(3.14159274f * this.timer) * -this.range * 0.4f, base.transform.localPosition.z);
			}
		}
	}

	/// <summary>
	/// Lerps from start to end while timer goes from 0 to 1, which takes about 0.67 s at rate 1.5.
	/// It then holds at endPosition until timer reaches 2, about 0.67 s later, and switches to
	/// "PostSurveillant".
	/// </summary>
	public void Surveillant_run()
	{
		this.timer += Time.deltaTime * 1.5f;
		if (this.timer < 1f)
		{
			base.transform.localPosition = TrajectoryMath.MathLerpPos(this.startPosition, this.endPosition, this.timer);
		}
		else
		{
			base.transform.localPosition = this.endPosition;
			if (this.timer >= 2f)
			{
				this.ChangeState("PostSurveillant");
			}
		}
	}

	public void ArcDagger_start()
	{
		this.Init();
		if (GameContext.ClientHandler.IsRaidMode() && this.IsClientControlled)
		{
			Animator component = base.GetComponent<Animator>();
			component.Play("Axe");
			this.ChangeState("eS_Idle");
			return;
		}
		// Arc height scales with the distance to a random ItemList entry, at 0.155 per unit with a
		// floor of 0.65. A distance of 6 gives 0.93, while a distance of 3 gives 0.465, which is
		// raised to 0.65. With no items, the height is 0.8.
		if (0 < GameContext.ClientHandler.ItemList.Count)
		{
			int index = UnityEngine.Random.Range(0, GameContext.ClientHandler.ItemList.Count);
			this.velocity = GameContext.ClientHandler.ItemList[index].GetTargetPos() - base.transform.localPosition;
			this.range = this.velocity.magnitude * 0.155f;
			if (this.range < 0.65f)
			{
				this.range = 0.65f;
			}
		}
		else
		{
			this.range = 0.8f;
		}
		this.startPosition = base.transform.localPosition;
		// 110 degrees when the projectile faces left, 70 degrees otherwise.
		this.aimAngle = ((this.direction.x < 0f) ? 110f : 70f);
		// velocity only served to measure the distance above and is cleared before flight.
		this.velocity = Vector3.zero;
		this.timer = 0f;
		this.elapsed = 0f;
		this.moveSpeed = this.skillData.RateScale;
		Animator component2 = base.GetComponent<Animator>();
		component2.Play("Axe");
	}

	public void ArcLuckyBag_run()
	{
		this.timer += Time.deltaTime;
		// velocity holds the computed position here, not a speed. The arc progress is
		// timer*moveSpeed and its height is range.
		this.velocity = TrajectoryMath.MathArcPosEx(this.startPosition, this.endPosition, this.timer * this.moveSpeed, this.range);
		base.transform.localPosition = this.velocity;
	}

	/// <summary>
	/// timer counts down from the lifetime set by Init. Only on the frame it runs out does the
	/// method go idle, call NextProjectile and return true. Before that, it lerps toward
	/// endPosition for 0.2 s of elapsed time, using elapsed*moveSpeed as the lerp parameter. After
	/// stopping, it spawns at most one child projectile.
	/// </summary>
	public bool ThunderBolt_Run()
	{
		this.timer -= Time.deltaTime;
		if (this.timer <= 0f)
		{
			this.ChangeState("eS_Idle");
			this.NextProjectile(0f);
			return true;
		}
		if (!this.isStopped)
		{
			this.elapsed += Time.deltaTime;
			base.transform.localPosition = TrajectoryMath.MathLerpPos(this.startPosition, this.endPosition, this.elapsed * this.moveSpeed);
			if (0.2f <= this.elapsed)
			{
				this.isStopped = true;
			}
		}
		else if (!this.hasSpawnedChild)
		{
			// Setting the flag first guarantees that a single child is spawned, even across later
			// frames.
			this.hasSpawnedChild = true;
			if (this.bloodData != null)
			{
				GameObject projectileOBJ = null;
				// The child prefab path is built from bloodData.FireSound under
				// "Projectiles/Prefabs/", and the child is placed at this bolt's endpoint.
				projectileOBJ = CacheManager.Instance.Instantiate("Projectiles/Prefabs/" + this.bloodData.FireSound, GameContext.MainCanvasObject);
				projectileOBJ.transform.localPosition = this.endPosition;
				projectileOBJ.GetComponent<SkillProjectile>().Play(this.target, this.source, this.bloodData, 0, false);
			}
		}
		return false;
	}

	public void Default_Explosion_run()
	{
		// The countdown advances only when a sprite renderer exists.
		if (null != this.spriteRenderer)
		{
			this.timer -= Time.deltaTime;
		}
		// Once Default_run reports true, the hit collider is turned off, so the explosion stops
		// hitting.
		if (this.Default_run(0.5f, false))
		{
			this.activeCollider.enabled = false;
		}
	}

	/// <summary>
	/// For the first 0.5 s the box collider grows linearly from zero: size =
	/// baseColliderSize*timer*2, so at 0.25 s it is half size. After that it snaps to full size and
	/// the collider is disabled, closing the hit window. When timer reaches duration, the next
	/// projectile is queued and the nova goes idle.
	/// </summary>
	public void FrostNova_run()
	{
		this.timer += Time.deltaTime;
		if (this.duration <= this.timer)
		{
			this.NextProjectile(0.5f);
			this.ChangeState("eS_Idle");
		}
		else if (this.activeCollider.enabled)
		{
			if (this.timer <= 0.5f)
			{
				base.GetComponent<BoxCollider2D>().size = this.baseColliderSize * this.timer * 2f;
			}
			else
			{
				base.GetComponent<BoxCollider2D>().size = this.baseColliderSize;
				this.activeCollider.enabled = false;
			}
		}
	}

	public void FSM_eS_IceBomb_start()
	{
		this.Init();
		if (GameContext.ClientHandler.IsRaidMode() && this.IsClientControlled)
		{
			Animator component = base.GetComponent<Animator>();
			component.Play(this.skillData.FireSound);
			this.ChangeState("eS_Idle");
			return;
		}
		// Makes every PlayerCharacter in the scene ignore collisions with this bomb, by scanning
		// all of them.
		PlayerCharacter[] array = UnityEngine.Object.FindObjectsOfType<PlayerCharacter>();
		for (int i = 0; i < array.Length; i++)
		{
			array[i].SetIgnoreCollision(base.gameObject);
		}
		if (this.IsOwnerPlayer())
		{
			// Only the entry whose index equals spawnIndex moves the bomb: x snaps to that entry
			// and y rises by 1. If spawnIndex is out of range, the position stays unchanged.
			for (int j = 0; j < GameContext.ClientHandler.ActivePuppets.Count; j++)
			{
				if (j == this.spawnIndex)
				{
					base.transform.localPosition = new Vector3(GameContext.ClientHandler.ActivePuppets[j].transform.localPosition.x, base.transform.localPosition.y + 1f, base.transform.localPosition.z);
				}
			}
		}
		else if (this.IsOwnerEnemy() || this.IsOwnerMap())
		{
			for (int k = 0; k < GameContext.ClientHandler.ItemList.Count; k++)
			{
				if (k == this.spawnIndex)
				{
					base.transform.localPosition = new Vector3(GameContext.ClientHandler.ItemList[k].transform.localPosition.x, base.transform.localPosition.y + 1f, base.transform.localPosition.z);
				}
			}
		}
		if (null != base.GetComponent<Animator>())
		{
			Animator component2 = base.GetComponent<Animator>();
			component2.Play(this.skillData.FireSound);
		}
		// The owner sends the position only after placement, so clients receive the resolved spot.
		if (GameContext.ClientHandler.IsRaidMode() && this.IsNetOwner)
		{
			this.NetSync.Position = base.gameObject.transform.localPosition;
			this.SendUpdateInfo();
		}
	}

	/// <summary>
	/// While cooldown2 is positive, the missile freezes. If the target dies, homing is dropped and
	/// the missile pauses for 3 s. Every 0.5 s it re-aims at half RateScale speed. Once within
	/// sqrt(6), about 2.45 units, it releases the target and flies straight on the last heading at
	/// full RateScale speed until timer expires.
	/// </summary>
	public void FSM_eS_SkullMissile_run()
	{
		if (0f < this.cooldown2)
		{
			this.cooldown2 -= Time.deltaTime;
			return;
		}
		if (null != this.homingTarget)
		{
			if (this.homingTarget.IsDead)
			{
				this.homingTarget = null;
				this.hasTarget = false;
				this.cooldown2 = 3f;
				return;
			}
			this.retargetTimer -= Time.deltaTime;
			if (this.retargetTimer <= 0f)
			{
				// Adding 0.5 rather than assigning it keeps the 0.5 s cadence even when a frame
				// overshoots.
				this.retargetTimer += 0.5f;
				// startPosition is added as an offset to the target's aim point here, not used as
				// the launch point.
				this.velocity = this.homingTarget.GetTargetPos() + this.startPosition - base.transform.localPosition;
				if (this.velocity.sqrMagnitude <= 6f)
				{
					this.homingTarget = null;
				}
				this.velocity.Normalize();
				this.moveSpeed = this.skillData.RateScale * 0.5f;
			}
		}
		else
		{
			this.moveSpeed = this.skillData.RateScale;
		}
		base.transform.localPosition += this.velocity * this.moveSpeed * Time.deltaTime;
		this.timer -= Time.deltaTime;
		if (this.timer <= 0f)
		{
			this.ChangeState("eS_Idle");
			this.NextProjectile(0.5f);
			this.ShowHitEffect();
		}
	}

	public void FSM_eS_Dash_start()
	{
		this.Init();
		// A fixed local offset of 0.3 upward, stored for later use by this dash state.
		this.endPosition = new Vector3(0f, 0.3f, 0f);
	}

	public void FSM_eS_Magma_start()
	{
		this.Init();
		if (GameContext.ClientHandler.IsRaidMode() && this.IsClientControlled)
		{
			this.ChangeState("eS_Idle");
			return;
		}
		this.startPosition = base.transform.localPosition;
		// Casts 50 units straight down from the world position against the Ground layer only.
		// Without a hit, endPosition keeps its earlier value.
		RaycastHit2D raycastHit2D = Physics2D.Raycast(new Vector2(base.transform.position.x, base.transform.position.y), Vector2.down, 50f, 1 << LayerMask.NameToLayer("Ground"));
		if (null != raycastHit2D.collider)
		{
			// The hit point is converted into MainCanvasObject local space, since projectiles are
			// positioned with localPosition.
			Vector3 vector = GameContext.MainCanvasObject.transform.InverseTransformPoint(raycastHit2D.point.x, raycastHit2D.point.y, 0f);
			this.endPosition.x = vector.x;
			this.endPosition.y = vector.y;
			this.endPosition.z = 0f;
		}
		base.transform.localPosition = this.endPosition;
		// Even spawn indices drift right at 1.5 and odd ones drift left, so consecutive spawns
		// spread apart.
		if (this.spawnIndex % 2 == 0)
		{
			this.velocity = new Vector3(1.5f, 0f, 0f);
		}
		else
		{
			this.velocity = new Vector3(-1.5f, 0f, 0f);
		}
	}

	public void BigMeteo_start()
	{
		this.Init();
		if (GameContext.ClientHandler.IsRaidMode() && this.IsClientControlled)
		{
			this.ChangeState("eS_Idle");
			return;
		}
		if (this.IsOwnerPlayer())
		{
			// spawnIndex is capped at 2, so the offsets below use 0, 1 or 2.
			int num = (2 < this.spawnIndex) ? 2 : this.spawnIndex;
			if (null != this.target)
			{
				if (this.skillData.ModelName.CompareTo("GreatMeteo") == 0)
				{
					this.startPosition = base.transform.localPosition;
					this.endPosition = this.target.transform.localPosition;
				}
				else
				{
					// Starts behind the caster along direction.x by num+1.5 units, with a
					// horizontal jitter of up to one unit, and lands num+2 units past the target.
					this.startPosition = base.transform.localPosition + new Vector3(this.direction.x * (num + 1.5f) - UnityEngine.Random.Range(-1f, 1f), 0f, 0f);
					this.endPosition = this.target.transform.localPosition + this.direction * (num + 2f);
					if (this.target.WeaponKind == PlayerCharacter.WeaponKind2.Homing)
					{
						float nearest = 100f;
						for (int i = 0; i < GameContext.ClientHandler.ActivePuppets.Count; i++)
						{
							this.toTarget = GameContext.ClientHandler.ActivePuppets[i].transform.localPosition - base.transform.localPosition;
							// A negative Facing2 skips puppets to the right, and a positive one
							// skips puppets to the left. Only puppets on the side the target faces
							// are considered.
							if ((int)this.target.Facing2 < 0 && this.toTarget.x > 0f)
							{
								continue;
							}
							if ((int)this.target.Facing2 > 0 && this.toTarget.x < 0f)
							{
								continue;
							}
							// A boss on the facing side wins immediately. Otherwise the nearest
							// puppet within squared distance 100 (10 units) is chosen. The landing
							// point is offset by (num-1)*2 along direction, so num 0 gives -2 and
							// num 2 gives +2.
							if (GameContext.ClientHandler.ActivePuppets[i].Role == PlayerCharacter.CharacterRole.boss)
							{
								this.endPosition = GameContext.ClientHandler.ActivePuppets[i].GetTargetPos() + this.direction * ((num - 1) * 2f);
								break;
							}
							if (this.toTarget.sqrMagnitude < nearest)
							{
								nearest = this.toTarget.sqrMagnitude;
								this.endPosition = GameContext.ClientHandler.ActivePuppets[i].GetTargetPos() + this.direction * ((num - 1) * 2f);
							}
						}
					}
				}
			}
			else
			{
				this.startPosition = base.transform.localPosition + new Vector3(this.direction.x * num - UnityEngine.Random.Range(-1.5f, 1.5f), 0f, 0f);
				this.endPosition = base.transform.localPosition + this.direction * (float)num;
			}
		}
		else
		{
			// Non-player meteors fall one unit straight down, unless an ItemList entry exists, in
			// which case one is picked at random as the landing point.
			this.startPosition = base.transform.localPosition;
			this.endPosition = base.transform.localPosition + Vector3.down;
			if (0 < GameContext.ClientHandler.ItemList.Count)
			{
				int index = UnityEngine.Random.Range(0, GameContext.ClientHandler.ItemList.Count);
				this.endPosition = GameContext.ClientHandler.ItemList[index].GetTargetPos();
			}
		}
		this.velocity = this.endPosition - this.startPosition;
		// After normalizing, the speed equals RateScale regardless of distance. A near-zero
		// difference normalizes to zero, and the meteor would not move.
		this.velocity.Normalize();
		this.velocity *= this.skillData.RateScale;
		base.transform.localPosition = this.startPosition;
		if (GameContext.ClientHandler.IsRaidMode() && this.IsNetOwner)
		{
			this.NetSync.Position = base.gameObject.transform.localPosition;
			this.SendUpdateInfo();
		}
	}

	public void MultipleFireBall_start()
	{
		this.Init();
		this.velocity = this.direction * this.skillData.RateScale;
		this.SetDirection(this.velocity);
		// The facing is set from the velocity before jitter. Random.Range with ints excludes the
		// upper bound, so the vertical kick is between -0.7 and 0.6.
		this.velocity += new Vector3(0f, UnityEngine.Random.Range(-7, 7) * 0.1f, 0f);
		if (GameContext.ClientHandler.IsRaidMode() && this.IsClientControlled)
		{
			this.ChangeState("eS_Idle");
			return;
		}
	}

	public void NewSkullMissile_run()
	{
		if (0f < this.cooldown2)
		{
			this.cooldown2 -= Time.deltaTime;
			return;
		}
		// Target acquisition: player-owned missiles prefer the first boss among ActivePuppets,
		// otherwise a random puppet. Others pick a random ItemList entry. With no candidates, the
		// missile ends at once. Acquisition uses the whole frame; retargetTimer 0 forces aiming on
		// the next frame.
		if (!this.hasTarget)
		{
			if (this.IsOwnerPlayer())
			{
				for (int i = 0; i < GameContext.ClientHandler.ActivePuppets.Count; i++)
				{
					if (GameContext.ClientHandler.ActivePuppets[i].Role == PlayerCharacter.CharacterRole.boss)
					{
						this.homingTarget = GameContext.ClientHandler.ActivePuppets[i];
						this.hasTarget = true;
						this.retargetTimer = 0f;
						break;
					}
				}
				if (null == this.homingTarget)
				{
					if (0 < GameContext.ClientHandler.ActivePuppets.Count)
					{
						int index = UnityEngine.Random.Range(0, GameContext.ClientHandler.ActivePuppets.Count);
						this.homingTarget = GameContext.ClientHandler.ActivePuppets[index];
						this.hasTarget = true;
						this.retargetTimer = 0f;
					}
					else
					{
						this.ChangeState("eS_Idle");
						this.NextProjectile(0.5f);
						this.ShowHitEffect();
					}
				}
			}
			else
			{
				if (0 < GameContext.ClientHandler.ItemList.Count)
				{
					int index2 = UnityEngine.Random.Range(0, GameContext.ClientHandler.ItemList.Count);
					this.homingTarget = GameContext.ClientHandler.ItemList[index2];
					this.hasTarget = true;
					this.retargetTimer = 0f;
				}
				else
				{
					this.ChangeState("eS_Idle");
					this.NextProjectile(0.5f);
					this.ShowHitEffect();
				}
			}
			return;
		}
		if (null != this.homingTarget)
		{
			if (this.homingTarget.IsDead)
			{
				this.homingTarget = null;
				this.hasTarget = false;
				// A dead target causes a 5 s pause. Because hasTarget is cleared, a new target is
				// acquired afterwards.
				this.cooldown2 = 5f;
				return;
			}
			this.retargetTimer -= Time.deltaTime;
			if (this.retargetTimer <= 0f)
			{
				this.retargetTimer += 0.5f;
				this.velocity = this.homingTarget.GetTargetPos() + this.startPosition - base.transform.localPosition;
				if (this.velocity.sqrMagnitude <= 6f)
				{
					// Once close, homing stops but hasTarget stays true, so no new target is
					// searched for. The missile coasts at full speed until timer runs out.
					this.homingTarget = null;
				}
				this.velocity.Normalize();
				this.moveSpeed = this.skillData.RateScale * 0.5f;
			}
		}
		else
		{
			this.moveSpeed = this.skillData.RateScale;
		}
		base.transform.localPosition += this.velocity * this.moveSpeed * Time.deltaTime;
		this.timer -= Time.deltaTime;
		if (this.timer <= 0f)
		{
			this.ChangeState("eS_Idle");
			this.NextProjectile(0.5f);
			this.ShowHitEffect();
		}
	}

	public void ExplosionShot_start()
	{
		this.Default_start(true, false);
	}

	/// <summary>
	/// Returns the index of the first boss in ActivePuppets, or -1 when there is none.
	/// </summary>
	private int GetBossIndexInActivePuppets()
	{
		for (int i = 0; i < GameContext.ClientHandler.ActivePuppets.Count; i++)
		{
			if (GameContext.ClientHandler.ActivePuppets[i].Role == PlayerCharacter.CharacterRole.boss)
			{
				return i;
			}
		}
		return -1;
	}

	public void Init()
	{
		this.activeCollider = this.HitCollider;
		this.activeCollider.enabled = true;
		// A duration of 0 means a 30 s lifetime. Otherwise timer starts at duration, and the
		// controller's Duration is one second longer.
		if (this.duration == 0f)
		{
			this.controller.Duration = 30f;
			this.timer = 30f;
		}
		else
		{
			this.controller.Duration = this.duration + 1f;
			this.timer = this.duration;
		}
		this.velocity = this.direction;
		if (null != this.spriteRenderer)
		{
			this.spriteRenderer.transform.localEulerAngles = Vector3.zero;
			if (this.useAltColor)
			{
				this.spriteRenderer.color = this.altColor;
			}
			else
			{
				this.spriteRenderer.color = this.baseColor;
			}
		}
		// A Recoil of 0 means the scale comes from the target's projectile scale, or 1 with no
		// target. Any other value is used as a uniform scale.
		if (this.skillData.Recoil == 0f)
		{
			if (null != this.target)
			{
				base.transform.localScale = this.target.GetProjectileScale();
			}
			else
			{
				base.transform.localScale = Vector3.one;
			}
		}
		else
		{
			base.transform.localScale = Vector3.one * this.skillData.Recoil;
		}
		this.isStopped = false;
		this.hitCount = 0;
		if (base.CompareTag("Obstacle"))
		{
			this.SetCollision();
		}
		// The sound from GripModel and the effect from ScopeModel fire only when their names are
		// non-empty.
		if (this.skillData.GripModel.CompareTo(string.Empty) != 0)
		{
			SoundManager.Instance.PlaySND(this.skillData.GripModel, 0f);
		}
		if (this.skillData.ScopeModel.CompareTo(string.Empty) != 0)
		{
			EffectManager.Instance.Show(this.skillData.ScopeModel, base.transform.localPosition);
		}
	}

	/// <summary>
	/// The same arc as ArcLuckyBag_run, but progress is scaled by RateScale directly, and the
	/// position is not kept in velocity.
	/// </summary>
	public void FSM_eS_BigRock_run()
	{
		this.timer += Time.deltaTime;
		base.transform.localPosition = TrajectoryMath.MathArcPosEx(this.startPosition, this.endPosition, this.timer * this.skillData.RateScale, this.range);
	}
}
