using System;
using System.Collections;
using System.Collections.Generic;
using FenveNix.NFTCommon.Enums;
using FenveNix.NFTCommon.Utils;
using UnityEngine;
using UnityEngine.Animations;

namespace FenveNix.NFTCommon.Puppets
{
    /// <summary>
    /// Places weapon puppets and constrains them to this placer's transforms.
    /// </summary>
    public class WeaponPuppetPlacer : BasePuppetPlacer
    {
        /// <summary>
        /// The local scale given to every placed model.
        /// </summary>
        [Header("Placer Settings")] 
        [SerializeField] private Vector3 modelScale = new Vector3(1, 1, 1);
        
        /// <summary>
        /// The type of weapon of the placer, this is used to validate the assets being applied.
        /// </summary>
        public EWeaponType WeaponType;
        /// <summary>
        /// The layer that will be applied to the placed puppet.
        /// </summary>
        public LayerMask LayerToApplyToPuppet;
        
        /// <summary>
        /// A cached reference for this puppet placed in game.
        /// </summary>
        private ObjectPuppet _puppet;
        /// <summary>
        /// Mostly used to reset/refresh the parent constraint if the gameObject is set Active/Inactive.
        /// The can lead to errors if it's not initialized when enabled.
        /// </summary>
        private bool _constraintsInitialized = false;
        
        [Header("Puppet Positions")] 
        /// <summary>
        /// Any puppet will follow the position and rotation constraints in this transform's flow.
        /// </summary>
        public Transform GunSocket;
        /// <summary>
        /// The main parent for all this weapon's positions.
        /// </summary>
        public Transform AllParent;
        /// <summary>
        /// This gun's magazine transform placement.
        /// </summary>
        public Transform Magazine;
        /// <summary>
        /// This gun's barrel transform placement.
        /// </summary>
        public Transform Barrel;
        /// <summary>
        /// This gun's slide transform placement.
        /// </summary>
        public Transform Slide;
        
        #region UnityMethods

        private void OnEnable()
        {
            // Constraints are only built when a puppet is placed, and only once per placement, so
            // re-enabling does not add them again.
            if (!_constraintsInitialized && _puppet)
            {
                StartCoroutine(AddConstraintsDelayed());
            }
        }

        private void OnDisable()
        {
            // This cancels a constraint build that is still pending; the flag is only set once the
            // build completes, so that build is restarted on the next enable.
            StopAllCoroutines();
        }

        #endregion

        #region Internal Methods
        /// <summary>
        /// The 0.1 second wait comes before the constraint offsets are read from the current world
        /// transforms.
        /// </summary>
        private IEnumerator AddConstraintsDelayed(float delay = 0.1f)
        {
            yield return new WaitForSeconds(delay);
            AddConstraints();
            _constraintsInitialized = true;
        }
        #endregion
        
        #region API Methods
        /// <summary>
        /// Places an NFT into this placer.
        /// </summary>
        /// <param name="createdObject">The NFT that will be placed.</param>
        /// <param name="assetToPlace">The NFT data object.</param>
        /// <returns>True if placed.</returns>
        public override bool PlaceAsset(GameObject createdObject, Asset assetToPlace)
        {
            if (assetToPlace == null || createdObject == null)
            {
                Debug.Log("Can't place a null asset!");
                return false;
            }

            if (!ValidateWeaponType(assetToPlace.Type))
            {
                Debug.Log("Wrong weapon type being placed!");
                return false;
            }
            
            // Called after validation, so a rejected asset leaves the current puppet in place.
            RemovePreviousPuppet();

            _puppet = createdObject.GetComponent<ObjectPuppet>();
            if (!_puppet)
            {
                // A PistolPuppet is added as a fallback so the later steps always have a puppet
                // component to work with.
                _puppet = createdObject.AddComponent<PistolPuppet>();
                Debug.LogError($"Tried to place an object that has no Puppet script!", createdObject);
            }
            
            PlacedAsset = assetToPlace;
            PuppetObject = createdObject;
            PuppetObject.transform.parent = GunSocket.transform;
            PuppetObject.transform.localPosition = Vector3.zero;
            PuppetObject.transform.localEulerAngles = Vector3.zero;
            // These scan everything under GunSocket, not just the new object.
            RemoveParticlesFromNFT(GunSocket.gameObject);
            RemoveShadowsFromNFT(GunSocket.gameObject);
            // Coroutines cannot start on an inactive object, so the build is left to OnEnable.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(AddConstraintsDelayed());
                _constraintsInitialized = false;
            }
            else
            {
                _constraintsInitialized = false;
            }
            
            // ToLayer is applied to the mask value to get a single layer index for SetObjectLayer.
            SetObjectLayer(LayerToApplyToPuppet.value.ToLayer());
            SetGuidelinesVisibility(false);
            
            try
            {
                OnPuppetPlaced?.Invoke(PuppetObject);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
            }

            // Scaling happens last, after the listeners have run, and before the delayed
            // constraint offsets are read.
            ChangeModelSize(PuppetObject);

            return true;
        }

        
        /// <summary>
        /// Removes the current placed puppet.
        /// </summary>
        /// <returns>False if no puppets are placed.</returns>
        public override bool RemovedAsset()
        {
            return RemovePreviousPuppet();
        }
        #endregion

        #region Internal Logic

        /// <summary>
        /// Adds constraints to the weapon's placement.
        /// </summary>
        private void AddConstraints()
        {
            if (_puppet.GripTransform && GripBase)
            {
                AddConstraint(_puppet.GripTransform, GripBase, 1);
            }
            
            // Only pistol puppets also get barrel, magazine and slide constraints.
            if (_puppet is not PistolPuppet pistol)
                return;
            
            if (pistol.BarrelTransform && Barrel)
            {
                AddConstraint(pistol.BarrelTransform, Barrel, 1);
            }
            // This grip is the same transform as the base grip above; AddConstraint clears old
            // sources, so it ends up with one source.
            if (pistol.GripTransform && GripBase)
            {
                AddConstraint(pistol.GripTransform, GripBase, 1);
            }
            if (pistol.MagazineTransform && Magazine)
            {
                AddConstraint(pistol.MagazineTransform, Magazine, 1);
            }
            if (pistol.SlideTransform && Slide)
            {
                AddConstraint(pistol.SlideTransform, Slide, 1);
            }
        }
        
        /// <summary>
        /// Common method to add a constraint.
        /// </summary>
        /// <param name="transformToConstraint">The transform that will be constrained.</param>
        /// <param name="constraintSource">The constraint source.</param>
        /// <param name="weight">The weight of the constraint being applied.</param>
        private static void AddConstraint(Transform transformToConstraint, Transform constraintSource, float weight)
        {
            // An existing ParentConstraint is reused and its sources are cleared, so calling this
            // again replaces the source instead of adding another.
            transformToConstraint.TryGetComponent(out ParentConstraint parentConstraint);
            if (!parentConstraint)
            {
                parentConstraint = transformToConstraint.gameObject.AddComponent<ParentConstraint>();
            }

            // Claear the constraint sources
            for (var i = parentConstraint.sourceCount - 1; i >= 0; i--)
            {
                parentConstraint.RemoveSource(i);
            }

            var constraintSource2 = new ConstraintSource()
            {
                sourceTransform = constraintSource,
                weight = 1
            };
            parentConstraint.AddSource(constraintSource2);

            var positionOffset = transformToConstraint.position - constraintSource.position;
            var sourceRotation = constraintSource.rotation;
            var rotationDelta = Quaternion.Inverse(sourceRotation) * transformToConstraint.rotation;

            // The offset is stored in the source's local space, so the constrained transform keeps
            // its current pose relative to the source.
            parentConstraint.translationOffsets = new[]
            {
                Quaternion.Inverse(sourceRotation) * positionOffset
            };
            parentConstraint.rotationOffsets = new[]
            {
                rotationDelta.eulerAngles
            };

            // The weight applies to the whole constraint, while the single source always has a
            // weight of 1.
            parentConstraint.weight = weight;
            parentConstraint.constraintActive = true;
        }
        
        /// <summary>
        /// Turns on/off the gun's guidelines
        /// </summary>
        /// <param name="visibility">The visibility of the guilines.</param>
        private void SetGuidelinesVisibility(bool visibility)
        {
            AllParent.gameObject.SetActive(visibility);
        }
        
        /// <summary>
        /// Validates the asset based on it's type.
        /// </summary>
        /// <param name="assetType">The asset type string that will be validated against this placer's weapon type.</param>
        /// <returns>True if the asset is valid for it's weapon type.</returns>
        //Eg.: Asset with pistol type being placed in a Shotgun placer.
        private bool ValidateWeaponType(string assetType)
        {
            // The match is exact and case-sensitive, and a throwable placer accepts both the
            // throwable and grenade types.
            return WeaponType switch
            {
                EWeaponType.Pistol => assetType.Equals("Weapon.Pistol"),
                EWeaponType.Shotgun => assetType.Equals("Weapon.Shotgun"),
                EWeaponType.Sniper => assetType.Equals("Weapon.Sniper"),
                EWeaponType.Rifle => assetType.Equals("Weapon.Rifle"),
                EWeaponType.Melee => assetType.Equals("Weapon.Melee"),
                EWeaponType.Throwable => assetType.Equals("Weapon.Throwable") || assetType.Equals("Weapon.Grenade"),
                _ => false
            };
        }
        #endregion
        #region Apply Scale

        private void ChangeModelSize(GameObject model)
        {
            // The constraint is looked up on the parent, which is GunSocket, and turned off while
            // the scale is set.
            model.transform.parent.TryGetComponent<ParentConstraint>(out ParentConstraint pc);
            if(pc)
            {
                pc.enabled = false;
                model.transform.localScale = modelScale;
                pc.enabled = true;
            }else
                model.transform.localScale = modelScale;
        }
        #endregion
    }
}
