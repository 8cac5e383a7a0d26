using System;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using Object = UnityEngine.Object;

namespace FenveNix.NFTFactory
{
    /// <summary>
    /// A component exporter that supports a specified <see cref="UnityEngine.Component"/>.
    /// </summary>
    /// <typeparam name="T">The type of the component.</typeparam>
    /// <typeparam name="T1">The type of the data.</typeparam>
    public abstract class ComponentExporter<T, T1>
        : ComponentExporter
        where T : Object
        where T1 : ComponentData
    {
        /// <summary>
        /// The type name of the component this supports.
        /// </summary>
        /// <returns>The type name of the component this supports.</returns>
        public abstract override string TypeName();
        /// <summary>
        /// Exports the data for a given <paramref name="component"/> and <paramref name="assetObject"/>.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="assetObject">The asset this is for.</param>
        /// <returns>The exported component data.</returns>
        public abstract T1 ExportData(T component, AssetObject assetObject);

        /// <summary>
        /// USE THE GENERIC. This method is already optimised for the generic type.
        /// Returns true if the specified component can be converted as this type.
        /// </summary>
        /// <param name="objectType">This object has to be a component, otherwise it'll never be able to process.</param>
        /// <returns>True if the type is assignable to <typeparamref name="T"/>.</returns>
        public sealed override bool CanConvert(Type objectType)
        {
            // Matches T and every subclass, whereas CanConvertExactType matches only T itself.
            return typeof(T).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// USE THE GENERIC. This method is already optimised for the generic type.
        /// Returns true if the specified component is exactly of this type.
        /// </summary>
        /// <param name="objectType">The type of the object to check, has to be a component.</param>
        /// <returns>True if the type is exactly <typeparamref name="T"/>.</returns>
        public sealed override bool CanConvertExactType(Type objectType)
        {
            return objectType == typeof(T);
        }

        /// <summary>
        /// USE THE GENERIC. This method is already optimised for the generic type.
        /// Returns the component as data.
        /// Casts the component as <typeparamref name="T"/>, which in turn calls <see cref="ExportData"/>.
        /// </summary>
        /// <param name="component">The target component.</param>
        /// <param name="assetObject">The asset this is for.</param>
        /// <returns>The exported component data.</returns>
        public sealed override ComponentData ExportComponent(object component, AssetObject assetObject)
        {
            // The cast throws InvalidCastException if the component is not a T, so callers should
            // check CanConvert first.
            return ExportData((T)component, assetObject);
        }

        /// <summary>
        /// USE THE GENERIC. This method is already optimised for the generic type.
        /// Returns <see cref="Type"/> of the <typeparamref name="T"/> component.
        /// </summary>
        /// <returns>The supported component type.</returns>
        public sealed override Type ResolveType()
        {
            return typeof(T);
        }
    }
}
