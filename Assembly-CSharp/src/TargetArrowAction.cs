/// <summary>
/// Starts a skill projectile with the FireBallByMap start routine, then hands every Run call to
/// TargetArrow_run.
/// </summary>
public class TargetArrowAction : Lifecycle<SkillProjectile>
{
  public override void Start(SkillProjectile projectile)
  {
    projectile.FireBallByMap_start();
  }
  
  public override void Run(SkillProjectile projectile)
  {
    projectile.TargetArrow_run();
  }
  
  public TargetArrowAction() : base()
  {
  }
}
