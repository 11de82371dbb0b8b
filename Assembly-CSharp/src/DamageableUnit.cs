/*
 * Tracks a unit's hit points, stats and buffs, turns projectile hits into reduced damage or heals,
 * and queues floating damage and heal numbers that Update releases over time. ApplyDamageEx runs
 * the miss checks, reductions and random outcomes, then passes the final amount to _ApplyDamage,
 * which subtracts HP, counts hits and kills at zero. Heals go through AddHP and are summed before
 * they are shown. Init calls Reset first, because Reset puts max HP into stat slot 50 and Init
 * then fills HP from it.
 */
using System;
using System.Collections;
using UnityEngine;

public class DamageableUnit : TagPrefabDestroyer
{
	private BuffManager2 buffs = new BuffManager2();
	private float lastDamageDisplayTime;
	/// <summary>
	/// One-flag BitField read by IsState using WeekDay values. Sunday blocks hits and debuffs, and
	/// Friday blocks debuffs.
	/// </summary>
	private BitField states = new BitField(1);
	/// <summary>
	/// Queue of pending damage and miss numbers. Misses are queued with Scale 0.
	/// </summary>
	private System.Collections.Generic.List<TimerState> pendingDamage = new System.Collections.Generic.List<TimerState>();
	private ItemInventory.StatTable stats = new ItemInventory.StatTable();
	private static GameObject damageLayer;
	private System.Collections.Generic.List<float> pendingHeals = new System.Collections.Generic.List<float>();
	private float lastHealDisplayTime;
	private SecureFloat hp = new SecureFloat();
	private SecureFloat damage = new SecureFloat();
	private int hitCount;
	[HideInInspector]
	public bool isDead;
	public float Armor
	{
		get;
		private set;
	}
	public ItemInventory.StatTable Stats
	{
		get
		{
			return this.stats;
		}
	}
	public float Hp
	{
		get
		{
			return this.hp.Value;
		}
		set
		{
			this.hp.Value = value;
		}
	}
	public BuffManager2 Buffs
	{
		get
		{
			return this.buffs;
		}
	}
	/// <summary>
	/// Reset sets stat slot 50 to 1000000, so a fresh unit starts at that HP.
	/// </summary>
	public float MaxHp
	{
		get
		{
			return this.Stats[50];
		}
	}
	private void Update()
	{
		this.UpdateDisplayDamage();
		this.UpdateDisplayHeal();
	}
	private void UpdateDisplayDamage()
	{
		int count = this.pendingDamage.Count;
		// Shows one entry when at least 0.1s has passed since the last one, or at once when 5 or
		// more are queued. With 6 queued, the first entry is shown and the second is dropped,
		// leaving 4.
		if ((0 < count && 0.1f < UnityEngine.Time.time - this.lastDamageDisplayTime) || 5 <= count)
		{
			TimerState entry = this.pendingDamage[0];
			this.pendingDamage.RemoveAt(0);
			if (5 < count)
			{
				this.pendingDamage.RemoveAt(0);
			}
			this.lastDamageDisplayTime = UnityEngine.Time.time;
			FloatingTextManager.Instance.ShowDamage(entry, base.transform.localPosition);
		}
	}
	private void UpdateDisplayHeal()
	{
		int count = this.pendingHeals.Count;
		// Heals are shown at most every 0.5s as one sum. For example, pending heals of 10 and 15
		// show a single 25.
		if (0 < count && 0.5f <= UnityEngine.Time.time - this.lastHealDisplayTime)
		{
			this.lastHealDisplayTime = UnityEngine.Time.time;
			float total = 0f;
			for (int i = 0; i < this.pendingHeals.Count; i++)
			{
				total += this.pendingHeals[i];
			}
			this.pendingHeals.Clear();
			FloatingTextManager.Instance.ShowHeal(total, base.transform.localPosition);
		}
	}
	private void OnDestroyGObject()
	{
		base.StartCoroutine(this.DestroyAfter(0.1f));
	}
	public override void Awake()
	{
		// The static field is shared by every unit, so the scene lookup runs only while it is
		// still null.
		if (null == DamageableUnit.damageLayer)
		{
			DamageableUnit.damageLayer = GameObject.Find("DamageLayer");
		}
	}
	public override void OnEnable()
	{
		EventDispatcher.Instance.AddListener("EVENT_DestroyGObject", new VoidCallback(this.OnDestroyGObject));
		GameContext.ClientHandler.AddObstacles(this);
	}
	public override void OnDisable()
	{
		EventDispatcher.Instance.RemoveListener("EVENT_DestroyGObject", new VoidCallback(this.OnDestroyGObject));
		GameContext.ClientHandler.RemoveObstacles(this);
	}
	public void Init()
	{
		this.Reset();
		base.transform.localScale = UnityEngine.Vector3.one * 2.5f;
		this.Hp = this.MaxHp;
	}
	public void Reset()
	{
		this.isDead = false;
		this.states.Reset();
		this.buffs.Reset();
		this.pendingDamage.Clear();
		this.lastDamageDisplayTime = 0f;
		this.pendingHeals.Clear();
		this.lastHealDisplayTime = 0f;
		// Every stat is zeroed first, so the max-HP slot must be written after this loop.
		for (int i = 0; i < this.Stats.Count; i++)
		{
			this.Stats[i] = 0f;
		}
		this.hitCount = 0;
		this.Stats[50] = 1000000f;
	}
	public bool IsState(WeekDay state)
	{
		return this.states.Get((int)state);
	}
	public bool HasDebuff()
	{
		return this.buffs.HasDebuff();
	}
	public bool IsBuff(int buffId)
	{
		return this.buffs.IsBuff(buffId);
	}
	public UnityEngine.Vector3 GetTargetPos()
	{
		return base.transform.localPosition;
	}
	public void AddHP(float amount)
	{
		if (this.isDead)
		{
			return;
		}
		// HP is clamped to MaxHp, but the full requested amount is still queued for display.
		this.Hp += amount;
		if (this.MaxHp < this.Hp)
		{
			this.Hp = this.MaxHp;
		}
		this.pendingHeals.Add(amount);
	}
	private void _Kill()
	{
		this.isDead = true;
		this.Hp = 0f;
	}
	private bool _ApplyDamage(float physicalDamage, float extraDamage, int attackKind = 0, float hitDelay = 0f)
	{
		// CurrentDamage is set even in the lobby, but HP is left unchanged there.
		this.CurrentDamage = physicalDamage + extraDamage;
		if (GameContext.ClientHandler.IsLobby())
		{
			return this.isDead;
		}
		if (!this.isDead)
		{
			this.Hp -= this.CurrentDamage;
			this.hitCount++;
			// From the third hit on, if slot 102 is positive and neither buff 17 nor 18 is active,
			// this adds buff 17 for 3s. hitCount is cleared only by Reset, so the buff can return
			// on any later hit once it lapses.
			if (3 <= this.hitCount && 0f < this.Stats[102] && !this.IsBuff(17) && !this.IsBuff(18) && !this.isDead)
			{
				this.AddBuff(null, 17, this.Stats[102], 3f);
			}
			if (this.Hp <= 0f)
			{
				this._Kill();
			}
		}
		return this.isDead;
	}
	public bool ApplyDamageEx(SkillProjectile projectile, float hitDelay = 0f)
	{
		if (this.isDead)
		{
			return this.isDead;
		}
		if (this.IsState(WeekDay.Sunday))
		{
			this.DisplayMiss();
			return this.isDead;
		}
		// Slot 66 acts as a miss chance because the roll falls between 0 and 1.
		float roll = UnityEngine.Random.Range(0f, 1f);
		if (roll < this.Stats[66])
		{
			this.DisplayMiss();
			return this.isDead;
		}
		bool isCritical = false;
		float startDamage = projectile.BaseDamage;
		this.CurrentDamage = startDamage;
		int attackKind = projectile.AttackKind;
		// The reduction is capped at 0.92, so at least 8% of the damage passes through.
		float reduction = this.buffs.ShieldAmount + this.Stats[17];
		if (0.92f < reduction)
		{
			reduction = 0.92f;
		}
		// Example: base 100 with slot 10 at 100 gives 97. A reduction of 0.5 then gives 48.5,
		// before the per-kind factors are applied.
		this.CurrentDamage -= this.Stats[10] * 0.03f;
		this.CurrentDamage *= 1f - reduction;
		this.CurrentDamage *= 1f - this.Stats[35];
		switch (attackKind)
		{
		case 1:
			this.CurrentDamage *= 1f - this.Stats[122];
			this.CurrentDamage *= 1f - this.Stats[36];
			break;
		case 2:
			this.CurrentDamage *= 1f - this.Stats[123];
			this.CurrentDamage *= 1f - this.Stats[37];
			break;
		case 3:
			this.CurrentDamage *= 1f - this.Stats[121];
			this.CurrentDamage *= 1f - this.Stats[39];
			break;
		case 4:
			this.CurrentDamage *= 1f - this.Stats[120];
			this.CurrentDamage *= 1f - this.Stats[38];
			break;
		default:
			this.CurrentDamage *= 1f - this.Stats[72];
			break;
		}
		// Damage has a floor of 1, which also catches values pushed negative by the flat
		// subtraction.
		if (this.CurrentDamage < 1f)
		{
			this.CurrentDamage = 1f;
		}
		roll = UnityEngine.Random.Range(0f, 1f);
		// With the chance in slot 68, the hit becomes a heal of the same amount and no damage is
		// dealt.
		if (roll < this.Stats[68])
		{
			SoundManager.Instance.PlaySND("Potion", 0f);
			this.AddHP(this.CurrentDamage);
			return this.isDead;
		}
		roll = UnityEngine.Random.Range(0f, 1f);
		// With the chance in slot 82, the damage is forced down to 1.
		if (roll < this.Stats[82])
		{
			this.CurrentDamage = 1f;
		}
		// The number is queued before HP changes. The two halves are added back together in
		// _ApplyDamage.
		this.DisplayDamage(this.CurrentDamage, attackKind, isCritical, false);
		return this._ApplyDamage(this.CurrentDamage * 0.5f, this.CurrentDamage * 0.5f, attackKind, hitDelay);
	}
	public void AddBuff(PlayerCharacter.SkillSlot skillSlot, int buffId, float amount, float duration, PlayerCharacter caster = null)
	{
		if (this.isDead)
		{
			return;
		}
		// Debuffs are ignored while the Sunday or Friday state is set.
		if (this.IsState(WeekDay.Sunday) && BuffManager2.IsDebuff(buffId))
		{
			return;
		}
		if (this.IsState(WeekDay.Friday) && BuffManager2.IsDebuff(buffId))
		{
			return;
		}
		if (skillSlot != null)
		{
			// The level of the slot's unit is passed on, and 0 is used when there is no slot.
			this.buffs.AddBuff(skillSlot.Unit.Level, buffId, amount, duration, caster);
		}
		else
		{
			this.buffs.AddBuff(0, buffId, amount, duration, caster);
		}
	}
	private void DisplayDamage(float value, int attackKind, bool isCritical, bool immediate = false)
	{
		if (!this.isDead)
		{
			if (immediate)
			{
				FloatingTextManager.Instance.ShowDamage(value, attackKind, isCritical, base.transform.localPosition);
			}
			else
			{
				// The TimerState fields are reused: Scale holds the value, Count holds the attack
				// kind and IsActive holds the critical flag.
				TimerState item = new TimerState
				{
					Scale = value,
					Count = attackKind,
					IsActive = isCritical
				};
				this.pendingDamage.Add(item);
			}
		}
	}
	private void OnTriggerEnter2D(UnityEngine.Collider2D other)
	{
		if (other.CompareTag("Projectile") && this.isDead)
		{
			return;
		}
	}
	private void DisplayMiss()
	{
		if (!this.isDead)
		{
			TimerState item = new TimerState
			{
				Scale = 0f
			};
			this.pendingDamage.Add(item);
		}
	}
	private System.Collections.IEnumerator DestroyAfter(float delay)
	{
		yield return new WaitForSeconds(delay);
		// The resource path is built from the object's name.
		CacheManager.Instance.DestroyResource("InGameObject/Prefabs/" + base.name, base.gameObject, 1f);
	}
	/// <summary>
	/// ApplyDamageEx and _ApplyDamage both hand the running damage value through this SecureFloat.
	/// </summary>
	private float CurrentDamage
	{
		get
		{
			return this.damage.Value;
		}
		set
		{
			this.damage.Value = value;
		}
	}
}
