/*
 * Defines handler signatures: messages arrive as raw bytes, errors as text, and closes as a
 * WebSocketCloseCode.
 */
namespace NativeWebSocket
{
    public delegate void WebSocketOpenEventHandler();
    public delegate void WebSocketMessageEventHandler(byte[] data);
    public delegate void WebSocketErrorEventHandler(string errorMsg);
    public delegate void WebSocketCloseEventHandler(WebSocketCloseCode closeCode);
}
