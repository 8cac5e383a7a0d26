/*
 * Maps type-name strings to CLR types through a public lookup table that starts with one entry.
 */
using System;
using System.Collections.Generic;
using FenveNix.NFTCommon.Puppets;

namespace FenveNix.NFTLoader
{
    public static class TypeResolver
    {
        public static readonly Dictionary<string, Type> TypeLibrary = new Dictionary<string, Type>
        {
            ["GrenadePuppet"] = typeof(GrenadePuppet)            
        };

        public static Type ResolveType(string typeName)
        {
            // Returns null for any name that is not in the table, while a null name throws
            // ArgumentNullException.
            return TypeLibrary.GetValueOrDefault(typeName);
        }
    }
}
