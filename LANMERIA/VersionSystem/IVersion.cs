/*
 * Declares retrieving a version's properties grouped per IGATypes value.
 */
using System.Collections.Generic;

using LANMERIA.Data;
using LANMERIA.Data.VersionData;

namespace LANMERIA.VersionSystem
{
    internal interface IVersion
    {
        Dictionary<IGATypes, Properties> GetProperties();
    }
}
