using System;

namespace FenveNix.NFTCommon
{
    /// <summary>
    /// Marks a component class whose presence alone is stored in the asset: the factory records its
    /// full type name with no data, and the loader adds it back. Derived classes are marked too.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class TALDERENIncludeOnNft : Attribute
    {
    }
}
