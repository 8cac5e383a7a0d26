/*
 * Describes the types a converter handles: name strings, an engine type string and checks against
 * a given Type.
 */
using System;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface IData
    {
        #region METHODS
        string TypeName();
        string EngineType();

        bool CanConvert(Type objectType);
        bool CanConvertExactType(Type objectType);
        Type ResolveType();
        #endregion
    }
}
