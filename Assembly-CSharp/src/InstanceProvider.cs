/// <summary>
/// Lazily creates one ServiceImpl on the first sharedInstance call and returns that same object on
/// later calls.
/// </summary>
public class InstanceProvider
{
    private static ICommunityWidget instance;
    public static ICommunityWidget sharedInstance()
    {
        if (InstanceProvider.instance == null)
        {
            InstanceProvider.instance = new ServiceImpl();
        }
        return InstanceProvider.instance;
    }
}
