/*
 * Exception with no message or data; its type alone carries the meaning.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class TALDERENSendToSelfException : Exception
    {
        public TALDERENSendToSelfException()
        {
        }

    }
}
