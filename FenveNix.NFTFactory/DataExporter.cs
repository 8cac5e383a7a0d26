using System;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;
using Object = UnityEngine.Object;

namespace FenveNix.NFTFactory
{
    /// <summary>
    /// Used to export data from an external asset (IE. anything that's not a Component).
    /// Provide implementation is <see cref="DataExporter{T}"/>
    /// </summary>
    public abstract class DataExporter
        : IDataExport
    {
        /// <inheritdoc />
        public abstract string TypeName();
        /// <inheritdoc />
        public abstract string EngineType();

        /// <inheritdoc />
        public abstract bool CanConvert(Type objectType);
        /// <inheritdoc />
        public abstract bool CanConvertExactType(Type objectType);
        /// <inheritdoc />
        public abstract object ExportData(AssetObject assetObject, object externalObject);
        /// <inheritdoc />
        public abstract Type ResolveType();
    }

    /// <summary>
    /// A data exporter of any Unity asset.
    /// </summary>
    /// <typeparam name="T">The asset type.</typeparam>
    public abstract class DataExporter<T>
        : DataExporter
        where T : Object
    {
        /// <inheritdoc />
        /// Returns the type name of the data this converts.
        public abstract override string TypeName();
        /// <inheritdoc />
        /// Returns the engine type this is for (IE Unity).
        public abstract override string EngineType();

        /// <summary>
        /// Exports data of a given <paramref name="externalAsset"/> for an <paramref name="assetObject"/>.
        /// </summary>
        /// <param name="assetObject">The asset.</param>
        /// <param name="externalAsset">The asset this is for.</param>
        /// <returns>The exported data.</returns>
        public abstract object ExportData(AssetObject assetObject, T externalAsset);

        /// <inheritdoc />
        public sealed override bool CanConvert(Type objectType)
        {
            // Accepts T and its subclasses; the factory takes the first exporter whose check
            // passes.
            return typeof(T).IsAssignableFrom(objectType);
        }

        /// <inheritdoc />
        public sealed override bool CanConvertExactType(Type objectType)
        {
            return objectType == typeof(T);
        }

        /// <inheritdoc />
        public sealed override object ExportData(AssetObject assetObject, object externalObject)
        {
            // The cast throws if externalObject is not a T; a null value passes the cast as null.
            return ExportData(assetObject, (T)externalObject);
        }

        /// <inheritdoc />
        public sealed override Type ResolveType()
        {
            return typeof(T);
        }
    }
}
