/// <summary>
/// Sends a skill projectile's Start and Run calls straight to its ArcDagger_start and ArcDagger_run
/// routines.
/// </summary>
public class ArcDaggerAction : Lifecycle<SkillProjectile>
{
  public ArcDaggerAction() : base()
  {
  }
  
  public override void Run(SkillProjectile projectile)
  {
    projectile.ArcDagger_run();
  }
  
  public override void Start(SkillProjectile projectile)
  {
    projectile.ArcDagger_start();
  }
}
