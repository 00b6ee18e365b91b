/*
 * Buffer modes for the analytics SDK; ASYNC is the only member.
 */
namespace BrataRen.Framework.GGAnalytics.SDK
{
    public enum BufferType
    {
        ASYNC
    }
}
