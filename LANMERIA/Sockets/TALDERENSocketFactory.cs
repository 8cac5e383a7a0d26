/*
 * Chooses the socket transport for a user: WebGL builds get a TALDERENWebGlSocket and all others a
 * Socket.IO client, and either one has CreateSocket run, which starts its first connect, before it
 * is returned.
 */
using LANMERIA.Sockets.Types;
using LANMERIA.Users;
using UnityEngine;

namespace LANMERIA.Sockets
{
    internal class TALDERENSocketFactory
    {
        public static BaseSocket CreateSocket(TALDERENUser user)
        {
            if (TALDEREN.IsWebGL)
            {
                Debug.Log("Criar web socket Webgl!!!");
                TALDERENWebGlSocket webSocket = new TALDERENWebGlSocket();
                webSocket.CreateSocket(user);
                return webSocket;
            }

            TALDERENSocketIO socketIO = new TALDERENSocketIO();       
            socketIO.CreateSocket(user);
            return socketIO;           

        }

    }
}
