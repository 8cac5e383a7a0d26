/*
 * General exception type that only passes an optional message on to Exception.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class TALDERENException: Exception
    {
        public TALDERENException() : base()
        {

        }
        public TALDERENException(string message)
        : base(message)
        {
        }
    }
}
