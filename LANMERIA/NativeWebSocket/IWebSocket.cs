/*
 * Declares the four connection lifecycle events (open, message, error and close) plus the
 * read-only current state.
 */
namespace NativeWebSocket
{
    public interface IWebSocket
    {
        event WebSocketOpenEventHandler OnOpen;
        event WebSocketMessageEventHandler OnMessage;
        event WebSocketErrorEventHandler OnError;
        event WebSocketCloseEventHandler OnClose;

        WebSocketState State { get; }
    }
}
