/*
 * Unity component that tags a GameObject with one of four model roles, held in a public serialized
 * field.
 */
using UnityEngine;

namespace FenveNix.NFTCommon.Components
{
    public class DefaultModel : MonoBehaviour
    {
        #region PROPERTIES
        public DefaultModelsType modelType;
        #endregion
    }

    public enum DefaultModelsType
    {
        AimPoint = 0,
        SupportGrip = 1,
        BulletExit = 2,
        ShellExit = 3
    }
}
