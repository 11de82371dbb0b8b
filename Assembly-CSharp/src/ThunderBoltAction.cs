/// <summary>
/// Passes a skill projectile's Start and Run calls to its ThunderBolt_start and ThunderBolt_Run
/// routines, adding no logic.
/// </summary>
public class ThunderBoltAction : Lifecycle<SkillProjectile>
{
  public override void Run(SkillProjectile projectile)
  {
    projectile.ThunderBolt_Run();
  }
  
  public ThunderBoltAction() : base()
  {
  }
  
  public override void Start(SkillProjectile projectile)
  {
    projectile.ThunderBolt_start();
  }
}
