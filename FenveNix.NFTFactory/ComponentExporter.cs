/*
 * Abstract base that implements no logic and leaves every member for subclasses to supply: type
 * names, type checks and the export of a component into ComponentData.
 */
using System;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Interfaces;

namespace FenveNix.NFTFactory
{
    public abstract class ComponentExporter : IComponentExport, IData
    {
        public abstract string TypeName();
        public abstract string EngineType();
        public abstract bool CanConvert(Type objectType);
        public abstract bool CanConvertExactType(Type objectType);
        /// <summary>
        /// The component arrives as object, so each subclass must cast it itself.
        /// </summary>
        public abstract ComponentData ExportComponent(object component, AssetObject assetObject);
        public abstract Type ResolveType();
    }
}
