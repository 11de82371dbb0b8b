/// <summary>
/// One shared, stateless instance serves any PlayerAI: Start and Run simply forward to that AI's
/// town-search start and run methods.
/// </summary>
public class TownSearchBehavior : Lifecycle<PlayerAI>
{
    private static TownSearchBehavior instance = new TownSearchBehavior();

    public static TownSearchBehavior Instance
    {
        get
        {
            return instance;
        }
    }

    public override void Run(PlayerAI ai)
    {
        ai.PlayerAI_town_search_run();
    }

    public override void Start(PlayerAI ai)
    {
        ai.PlayerAI_town_search_start();
    }
}
