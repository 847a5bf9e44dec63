// Stand-in for the engine: the social platforms namespace (HeroController imports it, nothing is used).
namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
    }
}
