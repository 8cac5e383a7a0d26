/*
 * Exception for a product alias that is missing from a game; Message is assembled from the stored
 * alias and game name each time it is read.
 */
using System;

namespace LANMERIA.Exceptions
{
    public class ProductDoesntExistExpection : Exception
    {

        string productAlias;
        string gameName;
        public ProductDoesntExistExpection(string alias, string gameName)
        {
            this.productAlias = alias;
            this.gameName = gameName;
        }
        public override string Message
        {
            get
            {
                return "The product with the alias " + productAlias + " does´t exit for the Game : " + gameName;
            }
        }
    }

}
