/*
 * Exception with no message or data; it signals a balance shortfall by its type alone.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class TALDERENNotEnoughBalanceException: Exception
    {
        public TALDERENNotEnoughBalanceException()
        {

        }
    }
}
