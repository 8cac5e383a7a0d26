using System;

namespace LANMERIA.Communication
{
    /// <summary>
    /// Answer of the gateway authentication: the token sent with every later gateway call.
    /// </summary>
    [Serializable]
    internal class GatewayResponseAuth
    {
        public string token;
    }
}
