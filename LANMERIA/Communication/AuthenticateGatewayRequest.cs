using System;

namespace LANMERIA.Communication
{
    /// <summary>
    /// Body of the gateway authentication: the game's app id.
    /// </summary>
    [Serializable]
    internal class AuthenticateGatewayRequest
    {
        public string appID;
    }
}
