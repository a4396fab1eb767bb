// Stand-in for BestHTTP's ConnectionBase, named by src/BestHTTP/HTTPConnectionRecycledDelegate.cs;
// connections here are HttpClient's own, so it has no members.
namespace BestHTTP
{
    /// <summary>
    /// Base of the library's connections.
    /// </summary>
    public abstract class ConnectionBase
    {
    }
}
