/*
 * Exception for a failed user existence check; Message is built on each read from the stored
 * username and error text, not from the base message.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class CheckUserException : Exception
    {

        string errorMessage;
        string username;
        public CheckUserException(string errorMessage, string username)
        {
            this.errorMessage = errorMessage;
            this.username = username;
        }
        public override string Message
        {
            get
            {
                return "Error when checking for the existence of the user: "+username+". \n Message : " +errorMessage;
            }
        }
    }
}
