/*
 * Fluent builder contract: AddProperty returns the builder for chaining, and Build returns the
 * properties per type.
 */
using System.Collections.Generic;

using LANMERIA.Data;

namespace LANMERIA.VersionSystem
{
    internal interface IVersionBuilder<T>
    {
        IVersionBuilder<T> AddProperty(T type, Dictionary<string, string> properties);
        Dictionary<T, Properties> Build();
    }
}
