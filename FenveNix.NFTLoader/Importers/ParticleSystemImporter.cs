/*
 * Applies serialized particle system settings to an existing Unity ParticleSystem, one module at a
 * time. ImportData first stops and clears a system that is emitting at runtime. It then copies the
 * main module and each other module whose data object is non-null, enabling that module; a null
 * module keeps the component's current settings, including its enabled flag. Integer fields are
 * cast straight to Unity enums, and object references are resolved through the AssetObject: the
 * custom simulation space by id, and the shape mesh, sprite and texture by name with awaited
 * lookups. Once every module is written, a running application restarts the system if its
 * playOnAwake flag is set.
 */
using System;
using System.Linq;
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering;
using Object = UnityEngine.Object;

namespace FenveNix.NFTLoader.Importers
{
    /// <summary>
    /// Component importer for particle systems
    /// </summary>
    public class ParticleSystemImporter : ComponentImporter<ParticleSystem, ParticleSystemData>
    {
        /// <summary>
        /// Returns the fixed type key this importer reports, the same string as the Unity component
        /// type it writes to.
        /// </summary>
        public override string TypeName()
        {
            return "ParticleSystem";
        }

        /// <summary>
        /// Returns the fixed engine key for these settings.
        /// </summary>
        public override string EngineType()
        {
            return "Unity";
        }

        /// <summary>
        /// Works in a fixed order: stop, configure, then optionally play. Only the shape block
        /// awaits, so the method can suspend after the stop and before Play, and the system stays
        /// idle while those assets load. The cancellation token is passed only to the shape asset
        /// lookups; every module after the shape block is set without suspending.
        /// </summary>
        public override async UniTask ImportData(ParticleSystemData data, ParticleSystem component, AssetObject assetObject, CancellationToken cancellationToken = default)
        {
            // Stop the system from playing
            if (Application.isPlaying && component.isEmitting)
                component.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
            
            // Main
            var main = component.main;
            // Unity module properties are struct handles that write straight through to the native
            // system, so assigning fields on this local changes the component without storing the
            // struct back.
            var mainData = data.MainModuleData;
            // Without main data the main module keeps its current values, and the playOnAwake
            // check at the end then reads the component's own flag.
            if (mainData != null)
            {
                // Duration is written after the stop above because Unity does not accept a new
                // duration while the system is still playing.
                main.duration = mainData.Duration;
                main.loop = mainData.Loop;
                main.prewarm = mainData.PreWarm;
                main.startDelay = mainData.StartDelay;
                main.startLifetime = mainData.StartLifetime;
                main.startSpeed = mainData.StartSpeed;
                // The 3D flag, the uniform size and the per-axis sizes are all copied, so
                // whichever set the flag selects is already in place.
                main.startSize3D = mainData.StartSize3D;
                main.startSize = mainData.StartSize;
                main.startSizeX = mainData.StartSizeX;
                main.startSizeY = mainData.StartSizeY;
                main.startSizeZ = mainData.StartSizeZ;
                // As with size, the 3D rotation flag and both the uniform and per-axis start
                // rotations are copied together.
                main.startRotation3D = mainData.StartRotation3D;
                main.startRotation = mainData.StartRotation;
                main.startRotationX = mainData.StartRotationX;
                main.startRotationY = mainData.StartRotationY;
                main.startRotationZ = mainData.StartRotationZ;
                main.flipRotation = mainData.FlipRotation;
                main.startColor = mainData.StartColor;
                main.gravityModifier = mainData.GravityModifier;
                // The integer is cast without a range check, so stored values must follow Unity's
                // ParticleSystemSimulationSpace numbering.
                main.simulationSpace = (ParticleSystemSimulationSpace)mainData.SimulationSpace;
                // The custom transform is looked up only for Custom space; in any other mode the
                // stored id is ignored and customSimulationSpace keeps its previous value.
                if(main.simulationSpace == ParticleSystemSimulationSpace.Custom)
                    main.customSimulationSpace = assetObject.RetrieveById<Transform>(mainData.CustomSimulationSpace);
                main.simulationSpeed = mainData.SimulationSpeed;
                main.useUnscaledTime = mainData.UseUnscaledTime;
                // Scaling mode, emitter velocity mode, stop action, ring buffer mode and culling
                // mode are all integer casts to Unity enums, like the simulation space above.
                main.scalingMode = (ParticleSystemScalingMode)mainData.ScalingMode;
                main.playOnAwake = mainData.PlayOnAwake;
                main.maxParticles = mainData.MaxParticles;
                main.emitterVelocityMode = (ParticleSystemEmitterVelocityMode)mainData.EmitterVelocityMode;
                // This stop action controls what Unity does when the system later finishes; it is
                // separate from the StopEmittingAndClear behavior used by the Stop call at the
                // start.
                main.stopAction = (ParticleSystemStopAction)mainData.StopAction;
                main.ringBufferMode = (ParticleSystemRingBufferMode)mainData.RingBufferMode;
                // The loop range is copied whatever ring buffer mode was set.
                main.ringBufferLoopRange = mainData.RingBufferLoopRange;
                main.cullingMode = (ParticleSystemCullingMode)mainData.CullingMode;
            }
            
            // Emission
            var emissionData = data.EmissionModuleData;
            // Each optional module below follows one pattern: non-null data enables the module and
            // overwrites its fields, while null data skips it, so a module already enabled on the
            // component stays enabled when the data omits it.
            if (emissionData != null)
            {
                var emission = component.emission;
                emission.enabled = true;
                // burstCount is set from the data first. With BurstCount 0 there is no SetBursts
                // call and the module ends with no bursts. With BurstCount 3, each entry in Bursts
                // is converted through its explicit cast to ParticleSystem.Burst and passed on as
                // an array.
                emission.burstCount = emissionData.BurstCount;
                emission.rateOverDistance = emissionData.RateOverDistance;
                // The rate-over-distance and rate-over-time curves are copied as stored.
                emission.rateOverTime = emissionData.RateOverTime;
                if (emissionData.BurstCount > 0)
                    emission.SetBursts(emissionData.Bursts.ConvertAll(x => (ParticleSystem.Burst)x).ToArray());
            }
            
            // Shape
            var shape = data.ShapeModuleData;
            if (shape != null)
            {
                var shapeModule = component.shape;
                shapeModule.enabled = true;
                // The shape type is set first; the fields that follow are copied for every type,
                // including those the chosen shape does not use.
                shapeModule.shapeType = (ParticleSystemShapeType)shape.Type;
                shapeModule.angle = shape.Angle;
                shapeModule.length = shape.Length;
                shapeModule.boxThickness = shape.BoxThickness;
                shapeModule.radiusThickness = shape.RadiusThickness;
                shapeModule.donutRadius = shape.DonutRadius;
                shapeModule.position = shape.Position;
                shapeModule.rotation = shape.Rotation;
                shapeModule.scale = shape.Scale;

                // The mesh-related options are applied even for shapes that are not mesh-based;
                // the mesh itself is loaded at the end of this block.
                shapeModule.meshMaterialIndex = shape.MeshMaterialIndex;
                shapeModule.normalOffset = shape.MeshNormalOffset;
                shapeModule.meshSpawnMode = (ParticleSystemShapeMultiModeValue)shape.MeshSpawnMode;
                shapeModule.meshSpawnSpread = shape.MeshSpawnSpread;
                shapeModule.meshSpawnSpeed = shape.MeshSpawnSpeed;

                shapeModule.useMeshMaterialIndex = shape.UseMeshMaterialIndex;
                shapeModule.useMeshColors = shape.UseMeshColors;
                shapeModule.alignToDirection = shape.AlignToDirection;

                // The clip channel integer is cast to ParticleSystemShapeTextureChannel; the
                // texture these options refer to is resolved by name further down.
                shapeModule.textureClipChannel = (ParticleSystemShapeTextureChannel)shape.TextureClipChannel;
                shapeModule.textureClipThreshold = shape.TextureClipThreshold;
                shapeModule.textureUVChannel = shape.TextureUvChannel;
                shapeModule.textureColorAffectsParticles = shape.TextureColorAffectsParticles;
                shapeModule.textureAlphaAffectsParticles = shape.TextureAlphaAffectsParticles;
                shapeModule.textureBilinearFiltering = shape.TextureBilinearFiltering;
                shapeModule.randomDirectionAmount = shape.RandomizeDirection;
                shapeModule.sphericalDirectionAmount = shape.SpherizeDirection;
                shapeModule.randomPositionAmount = shape.RandomizePosition;
                shapeModule.radius = shape.Radius;
                // The radius, arc and mesh spawn modes all cast to the same
                // ParticleSystemShapeMultiModeValue enum.
                shapeModule.radiusMode = (ParticleSystemShapeMultiModeValue)shape.RadiusMode;
                shapeModule.radiusSpread = shape.RadiusSpread;
                shapeModule.radiusSpeed = shape.RadiusSpeed;
                shapeModule.arc = shape.Arc;
                shapeModule.arcMode = (ParticleSystemShapeMultiModeValue)shape.ArcMode;
                shapeModule.arcSpread = shape.ArcSpread;
                shapeModule.arcSpeed = shape.ArcSpeed;

                // Each asset name is compared only with string.Empty: an empty name skips the
                // lookup and keeps the module's current asset. The lookups run one after another,
                // each awaited, so the mesh resolves before the sprite and the sprite before the
                // texture.
                if (shape.MeshName != string.Empty)
                {
                    var mesh = await assetObject.RetrieveDataAsync<Mesh>(shape.MeshName, cancellationToken);
                    shapeModule.mesh = mesh;
                }
                // Same rule for the sprite: an empty name keeps the existing sprite.
                if (shape.SpriteName != string.Empty)
                {
                    var sprite = await assetObject.RetrieveDataAsync<Sprite>(shape.SpriteName, cancellationToken);
                    shapeModule.sprite = sprite;
                }
                // The texture is fetched as Texture2D, the type the shape module's texture
                // property takes.
                if (shape.TextureName != string.Empty)
                {
                    var texture = await assetObject.RetrieveDataAsync<Texture2D>(shape.TextureName, cancellationToken);
                    shapeModule.texture = texture;
                }
            }
            
            // Velocity Over Lifetime
            var velocityOverLifetimeData = data.VelocityOverLifetimeModuleData;
            if (velocityOverLifetimeData != null)
            {
                var vol = component.velocityOverLifetime;
                vol.enabled = true;
                // Space is an integer cast like the main simulation space; the linear, orbital,
                // offset, radial and speed values that follow are assigned as MinMaxCurve values.
                vol.space = (ParticleSystemSimulationSpace)velocityOverLifetimeData.Space;
                vol.x = velocityOverLifetimeData.X;
                vol.y = velocityOverLifetimeData.Y;
                vol.z = velocityOverLifetimeData.Z;
                vol.orbitalX = velocityOverLifetimeData.OrbitalX;
                vol.orbitalY = velocityOverLifetimeData.OrbitalY;
                vol.orbitalZ = velocityOverLifetimeData.OrbitalZ;
                vol.orbitalOffsetX = velocityOverLifetimeData.OrbitalOffsetX;
                vol.orbitalOffsetY = velocityOverLifetimeData.OrbitalOffsetY;
                vol.orbitalOffsetZ = velocityOverLifetimeData.OrbitalOffsetZ;
                vol.radial = velocityOverLifetimeData.Radial;
                vol.speedModifier = velocityOverLifetimeData.SpeedModifier;
            }
            
            // Noise
            var noiseData = data.NoiseModuleData;
            if (noiseData != null)
            {
                var noise = component.noise;
                noise.enabled = true;
                // Both the uniform and the per-axis strengths are written; separateAxes decides
                // which of them Unity uses.
                noise.strength = noiseData.Strength;
                noise.strengthX = noiseData.StrengthX;
                noise.strengthY = noiseData.StrengthY;
                noise.strengthZ = noiseData.StrengthZ;
                noise.separateAxes = noiseData.SeparateAxes;
                noise.frequency = noiseData.Frequency;
                noise.damping = noiseData.Damping;
                // Octaves goes into octaveCount, and Quality is cast to
                // ParticleSystemNoiseQuality.
                noise.octaveCount = noiseData.Octaves;
                noise.octaveScale = noiseData.OctaveScale;
                noise.quality = (ParticleSystemNoiseQuality)noiseData.Quality;
                noise.scrollSpeed = noiseData.ScrollSpeed;
                // The remap curves are copied even when RemapEnabled is false, so enabling remap
                // later reuses them.
                noise.remap = noiseData.Remap;
                noise.remapX = noiseData.RemapX;
                noise.remapY = noiseData.RemapY;
                noise.remapZ = noiseData.RemapZ;
                noise.remapEnabled = noiseData.RemapEnabled;
                noise.positionAmount = noiseData.PositionAmount;
                noise.rotationAmount = noiseData.RotationAmount;
                noise.sizeAmount = noiseData.SizeAmount;
            }
            
            // Limit Velocity Over Lifetime
            var limitVelocityOverLifetimeData = data.LimitVelocityOverLifetimeModuleData;
            if (limitVelocityOverLifetimeData != null)
            {
                var limitVolModule = component.limitVelocityOverLifetime;
                limitVolModule.enabled = true;
                // As in noise, the uniform limit and the per-axis limits are both copied, and
                // separateAxes picks between them.
                limitVolModule.limit = limitVelocityOverLifetimeData.Limit;
                limitVolModule.limitX = limitVelocityOverLifetimeData.LimitX;
                limitVolModule.limitY = limitVelocityOverLifetimeData.LimitY;
                limitVolModule.limitZ = limitVelocityOverLifetimeData.LimitZ;
                limitVolModule.separateAxes = limitVelocityOverLifetimeData.SeparateAxes;
                // The space integer is cast without a check, like the other simulation-space
                // fields.
                limitVolModule.space = (ParticleSystemSimulationSpace)limitVelocityOverLifetimeData.Space;
                limitVolModule.multiplyDragByParticleSize = limitVelocityOverLifetimeData.MultiplyDragByParticleSize;
                limitVolModule.multiplyDragByParticleVelocity =
                    limitVelocityOverLifetimeData.MultiplyDragByParticleVelocity;
                limitVolModule.dampen = limitVelocityOverLifetimeData.Dampen;
                limitVolModule.drag = limitVelocityOverLifetimeData.Drag;
            }
            
            // Inherit Velocity
            var inheritVelocityModuleData = data.InheritVelocityModuleData;
            if (inheritVelocityModuleData != null)
            {
                var inheritVolModule = component.inheritVelocity;
                inheritVolModule.enabled = true;
                // The mode integer is cast to ParticleSystemInheritVelocityMode; the curve scales
                // how much emitter velocity particles take on.
                inheritVolModule.mode = (ParticleSystemInheritVelocityMode)inheritVelocityModuleData.Mode;
                inheritVolModule.curve = inheritVelocityModuleData.Curve;
            }
            
            // Lifetime By Emitter Speed
            var lifetimeByEmitterSpeedModuleData = data.LifetimeByEmitterSpeedModuleData;
            if (lifetimeByEmitterSpeedModuleData != null)
            {
                var lifetimeModule = component.lifetimeByEmitterSpeed;
                lifetimeModule.enabled = true;
                // The range is the emitter speed interval the lifetime curve is mapped across.
                lifetimeModule.range = lifetimeByEmitterSpeedModuleData.Range;
                lifetimeModule.curve = lifetimeByEmitterSpeedModuleData.Curve;
            }
            
            // Force Over Lifetime
            var forceOverLifetimeData = data.ForceOverLifetimeData;
            if (forceOverLifetimeData != null)
            {
                var forceModule = component.forceOverLifetime;
                forceModule.enabled = true;
                forceModule.x = forceOverLifetimeData.X;
                forceModule.y = forceOverLifetimeData.Y;
                forceModule.z = forceOverLifetimeData.Z;
                // Space is cast like the other simulation-space values, after the three force
                // curves.
                forceModule.space = (ParticleSystemSimulationSpace)forceOverLifetimeData.Space;
                forceModule.randomized = forceOverLifetimeData.Randomized;
            }
            
            // Color Over Lifetime
            var colorOverLifetimeData = data.ColorOverLifetimeModuleData;
            if (colorOverLifetimeData != null)
            {
                var colourVolModule = component.colorOverLifetime;
                colourVolModule.enabled = true;
                // This module carries only its gradient.
                colourVolModule.color = colorOverLifetimeData.Color;
            }
            
            // Color By Speed
            var colorBySpeedModuleData = data.ColorBySpeedModuleData;
            if (colorBySpeedModuleData != null)
            {
                var colourBySpeedModule = component.colorBySpeed;
                colourBySpeedModule.enabled = true;
                colourBySpeedModule.color = colorBySpeedModuleData.Color;
                // The range is the particle speed interval the color gradient is spread over.
                colourBySpeedModule.range = colorBySpeedModuleData.Range;
            }
            
            // Size By Speed
            var sizeBySpeedModuleData = data.SizeBySpeedModuleData;
            if (sizeBySpeedModuleData != null)
            {
                var sizeBySpeedModule = component.sizeBySpeed;
                sizeBySpeedModule.enabled = true;
                sizeBySpeedModule.size = sizeBySpeedModuleData.Size;
                sizeBySpeedModule.x = sizeBySpeedModuleData.X;
                sizeBySpeedModule.y = sizeBySpeedModuleData.Y;
                sizeBySpeedModule.z = sizeBySpeedModuleData.Z;
                sizeBySpeedModule.sizeMultiplier = sizeBySpeedModuleData.SizeMultiplier;
                sizeBySpeedModule.separateAxes = sizeBySpeedModuleData.SeparateAxes;
                // As with color by speed, the range sets the speed interval that the size curves
                // are mapped over.
                sizeBySpeedModule.range = sizeBySpeedModuleData.Range;
            }
            
            // Rotation by Speed
            var rotationBySpeedModuleData = data.RotationBySpeedModuleData;
            if (rotationBySpeedModuleData != null)
            {
                var rotationBySpeedModule = component.rotationBySpeed;
                rotationBySpeedModule.enabled = true;
                rotationBySpeedModule.x = rotationBySpeedModuleData.X;
                rotationBySpeedModule.y = rotationBySpeedModuleData.Y;
                rotationBySpeedModule.z = rotationBySpeedModuleData.Z;
                // Per-axis rotation curves are copied along with the separateAxes flag and the
                // speed range they map over.
                rotationBySpeedModule.separateAxes = rotationBySpeedModuleData.SeparateAxes;
                rotationBySpeedModule.range = rotationBySpeedModuleData.Range;
            }
            
            // Size Over Lifetime
            var sizeOverLifetimeModuleData = data.SizeOverLifetimeModuleData;
            if (sizeOverLifetimeModuleData != null)
            {
                var sizeOverLifetimeModule = component.sizeOverLifetime;
                sizeOverLifetimeModule.enabled = true;
                sizeOverLifetimeModule.x = sizeOverLifetimeModuleData.X;
                sizeOverLifetimeModule.y = sizeOverLifetimeModuleData.Y;
                sizeOverLifetimeModule.z = sizeOverLifetimeModuleData.Z;
                sizeOverLifetimeModule.separateAxes = sizeOverLifetimeModuleData.SeparateAxes;
                // The uniform size curve and the per-axis curves are both copied; separateAxes
                // chooses which is used.
                sizeOverLifetimeModule.size = sizeOverLifetimeModuleData.Size;
            }
            
            // Trails
            var trailsModuleData = data.TrailsModuleData;
            if (trailsModuleData != null)
            {
                var trailsModule = component.trails;
                trailsModule.enabled = true;
                // Mode and texture mode are integer casts. Trail curves and gradients are copied
                // for every mode; the trail material is set by ParticleSystemRendererImporter, not
                // here.
                trailsModule.mode = (ParticleSystemTrailMode)trailsModuleData.Mode;
                trailsModule.ratio = trailsModuleData.Ratio;
                trailsModule.lifetime = trailsModuleData.Lifetime;
                trailsModule.minVertexDistance = trailsModuleData.MinVertexDistance;
                trailsModule.textureMode = (ParticleSystemTrailTextureMode)trailsModuleData.TextureMode;
                // The ribbon count is copied even when the mode is not a ribbon mode.
                trailsModule.ribbonCount = trailsModuleData.RibbonCount;
                trailsModule.shadowBias = trailsModuleData.ShadowBias;
                trailsModule.worldSpace = trailsModuleData.WorldSpace;
                trailsModule.dieWithParticles = trailsModuleData.DieWithParticles;
                trailsModule.sizeAffectsWidth = trailsModuleData.SizeAffectsWidth;
                trailsModule.sizeAffectsLifetime = trailsModuleData.SizeAffectsLifetime;
                trailsModule.inheritParticleColor = trailsModuleData.InheritParticleColor;
                trailsModule.generateLightingData = trailsModuleData.GenerateLightningData;
                trailsModule.splitSubEmitterRibbons = trailsModuleData.SplitSubEmitterRibbon;
                trailsModule.attachRibbonsToTransform = trailsModuleData.AttachRibbonsToTransform;
                trailsModule.colorOverLifetime = trailsModuleData.ColorOverLifetime;
                trailsModule.widthOverTrail = trailsModuleData.WidthOverTrail;
                trailsModule.colorOverTrail = trailsModuleData.ColorOverTrail;
            }
            
            // Rotation Over Lifetime
            var rotationOverLifetimeModuleData = data.RotationOverLifetimeModuleData;
            if (rotationOverLifetimeModuleData != null)
            {
                var rotationOverLifetimeModule = component.rotationOverLifetime;
                rotationOverLifetimeModule.enabled = true;
                rotationOverLifetimeModule.x = rotationOverLifetimeModuleData.X;
                rotationOverLifetimeModule.y = rotationOverLifetimeModuleData.Y;
                rotationOverLifetimeModule.z = rotationOverLifetimeModuleData.Z;
                // Only the three axis curves and the SeparateAxis flag are carried for this
                // module.
                rotationOverLifetimeModule.separateAxes = rotationOverLifetimeModuleData.SeparateAxis;
            }

            // Play runs only after every module is written, so the first particles use the new
            // settings. In edit mode nothing is started.
            if (Application.isPlaying && component.main.playOnAwake)
                component.Play();
        }
    }
}
