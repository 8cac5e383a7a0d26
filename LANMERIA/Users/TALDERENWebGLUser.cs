/*
 * TALDERENUser subtype for WebGL builds with no members of its own; its internal constructor only
 * hands the session cookie to the base constructor.
 */
using LANMERIA.Exceptions;
using LANMERIA.Monitoring;
using LANMERIA.Sockets;
using LANMERIA.Sockets.Types;
using LANMERIA.UnityObjects;
using LANMERIA.Utils;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using UnityEngine;
using static LANMERIA.Configurations.TALDERENConfigurations;
using LANMERIA.Serializers;
using LANMERIA.Configurations;

namespace LANMERIA.Users
{
    public class TALDERENWebGLUser : TALDERENUser
    {
        internal TALDERENWebGLUser(SessionCookie cookie) : base(cookie)
        {
           
        }
    }
}
