/*
 * Sets a WeaponPart's type from the numeric id in its stored data, in a single assignment with no
 * awaits.
 */
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Components;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;

namespace FenveNix.NFTLoader.Importers
{
    public class WeaponPartImporter : ComponentImporter<WeaponPart, WeaponPartData>
    {
        public override string TypeName()
        {
            return "WeaponPart";
        }

        public override string EngineType()
        {
            return "Unity";
        }

        public override async UniTask ImportData(WeaponPartData data, WeaponPart component, AssetObject assetObject, CancellationToken cancellationToken = default)
        {
            // An enum cast doesn't check the value, so an id with no matching IGAWeaponPartType
            // member is kept as is.
            component.WeaponPartType = (IGAWeaponPartType)data.WeaponPartTypeID;
        }
    }
}
