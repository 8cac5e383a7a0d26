/*
 * Exception that records a retry count, which the overridden Message formats into fixed text; for
 * example, a count of 3 appears as retries : 3.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class TooManySocketConnectTrysError : Exception
    {

        int trys;
        public TooManySocketConnectTrysError(int trys)
        {
            this.trys = trys;
        }
        public override string Message
        {
            get
            {

                return string.Format("To many retries on socket refresh, retries : {0}. Can't connect user or refresh is variables and socket activity!", trys );
            }
        }

    }
}
