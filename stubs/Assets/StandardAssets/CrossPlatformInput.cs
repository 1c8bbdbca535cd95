// Stand-in for Unity Standard Assets' CrossPlatformInput: CarManager only names the namespace.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
    }
}
