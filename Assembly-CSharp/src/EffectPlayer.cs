/*
 * Tints and places a particle effect, then hands it back through CacheManager. Init maps code a to
 * a color, moves the object to b, and gives each particle system that color, size c.x in KeepSize
 * mode, and sorting order e.
 */
using UnityEngine;

public class EffectPlayer : TagPrefabDestroyer
{
	public ParticleSystem[] ParticleSystems;

	public EffectPlayer.ScaleKind ScaleMode;

	public void Init(int a, Vector3 b, Vector3 c, int e)
	{
		Color white = Color.white;
		if (a == 22)
		{
			white = GameDataTables.Instance.GetDamageTextColor(1, false);
		}
		else if (a == 23)
		{
			white = GameDataTables.Instance.GetDamageTextColor(2, false);
		}
		else if (a == 24)
		{
			white = GameDataTables.Instance.GetDamageTextColor(4, false);
		}
		else if (a == 25)
		{
			white = GameDataTables.Instance.GetDamageTextColor(3, false);
		}
		else
		{
			// Codes other than 22 to 25 get magenta.
			white = Color.magenta;
		}
		base.gameObject.transform.localPosition = b;
		for (int i = 0; i < this.ParticleSystems.Length; i++)
		{
			// Keeps each system's own start alpha, so only the hue changes.
			white.a = this.ParticleSystems[i].startColor.a;
			this.ParticleSystems[i].startColor = white;
			if (this.ScaleMode == EffectPlayer.ScaleKind.KeepSize)
			{
				this.ParticleSystems[i].startSize = c.x;
			}
			this.ParticleSystems[i].GetComponent<ParticleSystemRenderer>().sortingOrder = e;
		}
	}

	public void ForceDestory()
	{
		CacheManager.Instance.DestroyResource(this.resourcePath, base.gameObject, 0f);
	}

	public override void Awake()
	{
		base.Awake();
	}

	public enum ScaleKind
	{
		KeepSize,
		ScaleBySize
	}
}
