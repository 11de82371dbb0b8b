/// <summary>
/// Holds one weapon's setup: slot and handling, ammo and fire-mode flags, recoil, spread, zoom and
/// velocity. It also holds model, icon, sound and effect names, which start empty. DamageScale and
/// RateScale start at 1.
/// </summary>
public class WeaponConfig
{
    public int Slot;
    public bool IsTwoHanded;
    public int Ammo;
    public int MagazineSize;
    public bool IsAutomatic;
    public bool IsBurstFire;
    public int FireMode;
    public float Recoil;
    public float Spread;
    public int BurstCount;
    public float ReloadTime;
    public float Sway;
    public float Handling;
    public bool IsScoped;
    public int ReserveAmmo;
    public float Zoom;
    public float Velocity;
    public bool IsSuppressed;
    public bool IsLocked;
    public string ModelName = string.Empty;
    public string IconKey = string.Empty;
    public string FireSound = string.Empty;
    public string ReloadSound = string.Empty;
    public string EmptySound = string.Empty;
    public string MuzzleEffect = string.Empty;
    public string ScopeModel = string.Empty;
    public string MagazineModel = string.Empty;
    public string GripModel = string.Empty;
    public string StockModel = string.Empty;
    public float DamageScale = 1f;
    public float RateScale = 1f;
};
