/*
 * Exception for a failed handshake, carrying either no message or a given one.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class TALDERENHandshakeException: Exception
    {
        public TALDERENHandshakeException() 
        {

        }
        public TALDERENHandshakeException(string message)
            :base(message)
        {

        }
    }
}
