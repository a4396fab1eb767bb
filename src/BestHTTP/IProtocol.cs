/*
 * Contract for a protocol object that reports whether it is closed and processes its events when
 * called.
 */
namespace BestHTTP
{
    public interface IProtocol
    {
        bool IsClosed { get; }

        void HandleEvents();
    }
}
