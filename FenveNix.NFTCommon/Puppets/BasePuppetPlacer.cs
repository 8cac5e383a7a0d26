using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

namespace FenveNix.NFTCommon.Puppets
{
    /// <summary>
    /// THe base class for all placer classes. Provides basic functionality to be inherited by more complex
    /// placer functionalities.
    /// </summary>
    public abstract class BasePuppetPlacer : MonoBehaviour
    {
        /// <summary>
        /// The NFT currently placed.
        /// </summary>
        public Asset PlacedAsset;
        /// <summary>
        /// The object holding the placed puppet script.
        /// </summary>
        [HideInInspector]
        public GameObject PuppetObject;
        /// <summary>
        /// The transform where the new weapon should be placed.
        /// </summary>
        public Transform GripBase;
        /// <summary>
        /// Event invoked when a puppet is successfully placed.
        /// </summary>
        public UnityAction<GameObject> OnPuppetPlaced;
        /// <summary>
        /// Event invoked when a puppet is being removed from the placer.
        /// </summary>
        public UnityAction<GameObject> OnPuppetRemoved;
        
        /// <summary>
        /// Is there a puppet object already placed?
        /// </summary>
        public bool HasPuppetPlaced => PuppetObject;

        /// <summary>
        /// Places an asset into this placer using the puppet's data in it's design.
        /// </summary>
        /// <param name="createdObject">The instatiated object that will be placed.</param>
        /// <param name="assetToPlace">The NFT for this puppet.</param>
        /// <returns>True if successfully placed.</returns>
        public abstract bool PlaceAsset(GameObject createdObject, Asset assetToPlace);

        /// <summary>
        /// Removes the currently placed asset.
        /// </summary>
        /// <returns>True if an asset was removed.</returns>
        public abstract bool RemovedAsset();

        /// <summary>
        /// Sets the puppet layer instantly.
        /// This won't change based on objects that will be instantiated in the future.
        /// </summary>
        /// <param name="layer">The Unity Layer to be set to the placed puppet.</param>
        public void SetObjectLayer(int layer)
        {
            // Unity's overloaded bool check also treats a destroyed puppet as absent.
            if (!PuppetObject)
            {
                Debug.LogWarning($"Couldn't apply the Object layer {layer} to the puppet Object: {gameObject.name}",
                    gameObject);
                return;
            }

            // The root layer is set on its own line before the loop, although
            // GetComponentsInChildren also returns the root transform.
            PuppetObject.layer = layer;

            // Inactive children are skipped, because GetComponentsInChildren is called without
            // includeInactive.
            foreach (var child in PuppetObject.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = layer;
            }
        }

        /// <summary>
        /// Removes the puppet if there's one placed in this placer.
        /// </summary>
        /// <returns>Returns true if a puppet was successfully removed.</returns>
        protected bool RemovePreviousPuppet()
        {
            if (!PuppetObject)
                return false;
            
            // A failing listener is logged and not rethrown, so the puppet is still destroyed and
            // the fields are still cleared.
            try
            {
                OnPuppetRemoved?.Invoke(PuppetObject);
            }
            catch(Exception e)
            {
                Debug.LogError("There was a problem when invoking 'OnPuppetRemoved'!", gameObject);
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
            }

            // Destroy is deferred until the end of the frame, so the object still exists for the
            // rest of this frame even though the fields are cleared now.
            Destroy(PuppetObject);
            PuppetObject = null;
            PlacedAsset = null;
            return true;
        }
        
        /// <summary>
        /// Removes all the particle systems in the child and subchildren of a game object
        /// </summary>
        /// <param name="father">Father of the child whose particles must be removed</param>
        public void RemoveParticlesFromNFT(GameObject father)
        {
            RemoveParticles(father);
        }
        
        /// <summary>
        /// A child that holds a ParticleSystem is deactivated rather than removed, and its own
        /// children are not visited.
        /// </summary>
        private void RemoveParticles(GameObject father)
        {
            foreach (Transform child in father.transform)
            {
                if (child.GetComponent<ParticleSystem>() != null)
                {
                    child.gameObject.SetActive(false);
                    continue;
                }
                
                RemoveParticles(child.gameObject);
            }
        }
        
        /// <summary>
        /// Removes the shadows of all the mesh renderers in the child and subchildren of a game object
        /// </summary>
        /// <param name="father">Father of the child whose shadows must be removed</param>
        public void RemoveShadowsFromNFT(GameObject father)
        {
            RemoveShadows(father);
        }
        
        /// <summary>
        /// Recursion continues below each MeshRenderer, so meshes nested under a
        /// rendered child also lose their shadows.
        /// </summary>
        private void RemoveShadows(GameObject father)
        {
            foreach (Transform child in father.transform)
            {
                if (child.GetComponent<MeshRenderer>() != null)
                {
                    MeshRenderer mesh = child.GetComponent<MeshRenderer>();
                    mesh.shadowCastingMode = ShadowCastingMode.Off;
                    mesh.staticShadowCaster = false;
                    RemoveShadows(child.gameObject);
                    continue;
                }
                
                RemoveShadows(child.gameObject);
            }
        }
    }
}
