// Stand-in for UnityEngine.SocialPlatforms: src only imports the namespace, so it holds one placeholder type.
namespace UnityEngine.SocialPlatforms
{
    public static class SocialPlatformsPlaceholder
    {
    }
}
