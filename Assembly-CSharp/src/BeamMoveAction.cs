public class BeamMoveAction : Lifecycle<SkillProjectile>
{
  /// <summary>
  /// Starts a skill projectile with its beam start routine, then each Run moves it through
  /// Default_move_run with fixed arguments.
  /// </summary>
  public override void Start(SkillProjectile projectile)
  {
    projectile.FSM_eS_Beam_start();
  }
  
  public override void Run(SkillProjectile projectile)
  {
    projectile.Default_move_run(0.5f, false);
  }
  
  public BeamMoveAction() : base()
  {
  }
}
