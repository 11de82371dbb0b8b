/// <summary>
/// A stateless singleton Lifecycle for PlayerAI search: Start and Run forward to the given AI's own
/// search start and run methods.
/// </summary>
public class SearchBehavior : Lifecycle<PlayerAI>
{
    private static SearchBehavior instance = new SearchBehavior();

    public static SearchBehavior Instance
    {
        get
        {
            return instance;
        }
    }

    public override void Run(PlayerAI ai)
    {
        ai.PlayerAI_search_run();
    }

    public override void Start(PlayerAI ai)
    {
        ai.PlayerAI_search_start();
    }
}
