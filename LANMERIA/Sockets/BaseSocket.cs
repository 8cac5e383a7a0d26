using System;

using Cysharp.Threading.Tasks;
using LANMERIA.Users;

namespace LANMERIA.Sockets
{
    /// <summary>
    /// Shared contract for the Socket.IO and the browser websocket transports; the factory picks
    /// one per platform.
    /// </summary>
    internal abstract class BaseSocket
    {


        /// <summary>
        /// Public delegate fields rather than events, so any holder may invoke or overwrite them;
        /// the subclasses fire only OnConnected and OnError.
        /// </summary>
        public EventHandler OnConnected;      // Disparado quando conecta
        public EventHandler OnDisconnected;   // Disparado quando desconecta
        public EventHandler OnReconnecting;   // Disparado ao tentar reconectar
        public EventHandler OnReconnectFailed;// Disparado quando falha na reconexão
        public EventHandler OnError;          // Disparado em caso de erro



        /// <summary>
        /// Função de que cuida do primeiro connect com o servidor de sockets.io
        /// </summary>
        public abstract void OnFirstConnect();

        /// <summary>
        /// Aqui conecta o socket ao websocket
        /// </summary>
        /// <returns></returns>
        public abstract UniTask ConnectSocket();

        /// <summary>
        /// Aqui desconecta o socket e retira os eventos atrelados a ele 
        /// </summary>
        public abstract void Disconnect();

        /// <summary>
        /// Tenta reconectar o socket quando ele não está conectado
        /// </summary>
        public abstract UniTask TryingToReconnectSocket();

        /// <summary>
        /// Regiistra os eventos padrões de tratamento do socket
        /// </summary>
        public abstract void RegisterEvents();

        /// <summary>
        /// Remove os eventos padrões de tratamento do socket
        /// </summary>
        public abstract void UnRegisterEvents();

        /// <summary>
        /// Aqui registra os tratamentos padrões de eventos do websocket
        /// </summary>
        public abstract void RegisterSocketListeners();

        /// <summary>
        /// Aqui é criado um novo socket e registrado os eventos padrões
        /// </summary>
        /// <param name="user"></param>
        public abstract void CreateSocket(TALDERENUser user);


        /// <summary>
        /// Aqui a gente emite o switch da sessão ativa do jogo atual
        /// </summary>
        /// <param name="onComplete"></param>
        internal abstract void SwitchGameSession(Action<bool> onComplete);

        /// <summary>
        /// Retorna status da conexão usada para o capture
        /// </summary>
        public abstract bool IsConnected();
    }
}
