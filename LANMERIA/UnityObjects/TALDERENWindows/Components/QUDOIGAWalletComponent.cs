/*
 * A wallet window component whose open, close and user-update overrides only forward to the
 * TALDERENComponent base, so its own contribution is the defaultUI object exposed to the
 * Inspector.
 */
using UnityEngine; 
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    using Users;
    using UnityObjects.TALDERENWindows.UIElements;

    public class QUDOIGAWalletComponent : TALDERENComponent
    {
        /// <summary>
        /// Both Header attributes attach to defaultUI, the next declared field, so the Inspector
        /// draws both headings above that one field.
        /// </summary>
        [Header("UI Prefabs")]

        [Header("UI Elements")]
        [Tooltip("The nft list from the NFT SDK")]
        [SerializeField] private GameObject defaultUI;

        private GameObject _cachedNFTList;
        public override void OnComponentOpen(TALDERENUser user)
        {
            base.OnComponentOpen(user);
        }

        public override void OnComponentClosed()
        {
            base.OnComponentClosed();
        }

        public override void OnComponentUserUpdate(TALDERENUser user)
        {
            base.OnComponentUserUpdate(user);
        }
    }
}
