// Stand-in for the Animated Pixel Pack asset: the Character component that HazardZone and PlayerInput require.
namespace AnimatedPixelPack
{
    public class Character : UnityEngine.MonoBehaviour { }
}
