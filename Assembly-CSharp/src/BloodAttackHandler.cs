/// <summary>
/// Hands a projectile's Start hook to Blood_start and its Run hook to Blood_run, adding no logic of
/// its own.
/// </summary>
public class BloodAttackHandler : Lifecycle<SkillProjectile> {
    public override void Start(SkillProjectile projectile) {
        projectile.Blood_start();
    }

    public override void Run(SkillProjectile projectile) {
        projectile.Blood_run();
    }
}
