/*
 * Converts one Unity ParticleSystem into a ParticleSystemData snapshot by reading each module
 * struct and copying its settings into a matching data object. The main module is always written.
 * Every other module is written only when its enabled flag is set, so a disabled module leaves its
 * data property unassigned. Unity enums are stored as their integer values, and referenced objects
 * are stored as instance IDs or names. Meshes, sprites and textures used by the shape module are
 * also handed to the shared AssetObject, so one call both fills the returned record and adds to
 * that object.
 */
using System;
using System.Linq;
using System.Transactions;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenveNix.NFTFactory.Exporters
{
    /// <summary>
    /// Bound to ParticleSystem components through the generic base; TypeName, EngineType and
    /// ExportData are the overrides of that base.
    /// </summary>
    public class ParticleSystemExporter : ComponentExporter<ParticleSystem, ParticleSystemData>
    {
        /// <summary>
        /// Label for the component kind this exporter handles; it matches the Unity type name and
        /// is the same on every call.
        /// </summary>
        public override string TypeName() => "ParticleSystem";
        public override string EngineType() => "Unity";

        /// <summary>
        /// Only reads from the component and changes nothing on it. Within this method, assetObject
        /// is used only by the shape module, for its mesh, sprite and texture.
        /// </summary>
        public override ParticleSystemData ExportData(ParticleSystem component, AssetObject assetObject)
        {
            // Unity's module properties return small structs that refer back to the particle
            // system, so these locals read live values from component when they are used below.
            var main = component.main;
            var emission = component.emission;
            var shape = component.shape;
            var velocityOverLifeTime = component.velocityOverLifetime;
            var noise = component.noise;
            var limitVelocityOverLifetime = component.limitVelocityOverLifetime;
            var inheritVelocity = component.inheritVelocity;
            var lifetimeByEmitterSpeed = component.lifetimeByEmitterSpeed;
            var forceOverLifetime = component.forceOverLifetime;
            var colorOverLifetime = component.colorOverLifetime;
            var colorBySpeed = component.colorBySpeed;
            var sizeOverLifetime = component.sizeOverLifetime;
            var sizeBySpeed = component.sizeBySpeed;
            var rotationOverLifetime = component.rotationOverLifetime;
            var rotationBySpeed = component.rotationBySpeed;
            var trails = component.trails;

            // Other exported records point at an object by this kind of ID, as
            // CustomSimulationSpace does for a transform below. Unity instance IDs are unique only
            // within the running session.
            var data = new ParticleSystemData
            {
                InstanceId = component.GetInstanceID(),
            };
            // Curve and gradient values such as startDelay or startColor are assigned as Unity
            // types, so the data fields must accept them directly or through a conversion.
            // CustomSimulationSpace encodes three cases. It is -1 when the space is not Custom. It
            // is 0 when the space is Custom but no transform is set, since a missing or destroyed
            // transform tests false. Otherwise it is that transform's ID; for example, Custom with
            // a transform whose ID is 1234 stores 1234.
            data.MainModuleData = new MainModuleData
            {
                Duration = main.duration,
                Loop = main.loop,
                PreWarm = main.prewarm,
                StartDelay = main.startDelay,
                StartLifetime = main.startLifetime,
                StartSpeed = main.startSpeed,
                StartSize3D = main.startSize3D,
                StartSize = main.startSize,
                StartSizeX = main.startSizeX,
                StartSizeY = main.startSizeY,
                StartSizeZ = main.startSizeZ,
                StartRotation3D = main.startRotation3D,
                StartRotation = main.startRotation,
                StartRotationX = main.startRotationX,
                StartRotationY = main.startRotationY,
                StartRotationZ = main.startRotationZ,
                FlipRotation = main.flipRotation,
                StartColor = main.startColor,
                GravityModifier = main.gravityModifier,
                SimulationSpace = (int)main.simulationSpace,
                CustomSimulationSpace = main.simulationSpace == ParticleSystemSimulationSpace.Custom ? (main.customSimulationSpace ? main.customSimulationSpace.GetInstanceID() : 0) : -1,
                SimulationSpeed = main.simulationSpeed,
                UseUnscaledTime = main.useUnscaledTime,
                ScalingMode = (int)main.scalingMode,
                PlayOnAwake = main.playOnAwake,
                MaxParticles = main.maxParticles,
                EmitterVelocityMode = (int)main.emitterVelocityMode,
                StopAction = (int)main.stopAction,
                RingBufferMode = (int)main.ringBufferMode,
                RingBufferLoopRange = main.ringBufferLoopRange,
                CullingMode = (int)main.cullingMode
            };

            // The burst count, the rates and the bursts are all skipped together when emission is
            // disabled.
            if (emission.enabled)
            {
                // The array is sized to burstCount so GetBursts can fill every burst. If GetBursts
                // reports zero, Bursts is null rather than an empty list. Otherwise each entry is
                // cast to SimpleBurst in order; for example, burstCount 2 gives a two-item list.
                var bursts = new ParticleSystem.Burst[emission.burstCount];
                data.EmissionModuleData = new EmissionModuleData
                {
                    BurstCount = emission.burstCount,
                    RateOverDistance = emission.rateOverDistance,
                    RateOverTime = emission.rateOverTime,
                    Bursts = emission.GetBursts(bursts) > 0 ? (bursts.ToList().ConvertAll(x => (SimpleBurst) x)) : null
                };
            }

            if (shape.enabled)
            {
                // Mesh, sprite and texture are stored by name, with String.Empty when unset, so
                // the record never holds the Unity objects themselves. Unity's overloaded != also
                // treats a destroyed object as null here.
                data.ShapeModuleData = new ShapeModuleData
                {
                    Type = (int)shape.shapeType,
                    Angle = shape.angle,
                    Length = shape.length,
                    BoxThickness = shape.boxThickness,
                    RadiusThickness = shape.radiusThickness,
                    DonutRadius = shape.donutRadius,
                    Position = shape.position,
                    Rotation = shape.rotation,
                    Scale = shape.scale,
                    MeshMaterialIndex = shape.meshMaterialIndex,
                    MeshNormalOffset = shape.normalOffset,
                    MeshSpawnMode = (int)shape.meshSpawnMode,
                    MeshSpawnSpread = shape.meshSpawnSpread,
                    MeshSpawnSpeed = shape.meshSpawnSpeed,
                    MeshName = shape.mesh != null ? shape.mesh.name : String.Empty,
                    SpriteName = shape.sprite != null ? shape.sprite.name : String.Empty,
                    UseMeshMaterialIndex = shape.useMeshMaterialIndex,
                    UseMeshColors = shape.useMeshColors,
                    AlignToDirection = shape.alignToDirection,
                    TextureName = (shape.texture != null ? shape.texture.name : String.Empty),
                    TextureClipChannel = (int)shape.textureClipChannel,
                    TextureClipThreshold = shape.textureClipThreshold,
                    TextureUvChannel = shape.textureUVChannel,
                    TextureColorAffectsParticles = shape.textureColorAffectsParticles,
                    TextureAlphaAffectsParticles = shape.textureAlphaAffectsParticles,
                    TextureBilinearFiltering = shape.textureBilinearFiltering,
                    RandomizeDirection = shape.randomDirectionAmount,
                    SpherizeDirection = shape.sphericalDirectionAmount,
                    RandomizePosition = shape.randomPositionAmount,
                    Radius = shape.radius,
                    RadiusMode = (int)shape.radiusMode,
                    RadiusSpread = shape.radiusSpread,
                    RadiusSpeed = shape.radiusSpeed,
                    Arc = shape.arc,
                    ArcMode = (int)shape.arcMode,
                    ArcSpread = shape.arcSpread,
                    ArcSpeed = shape.arcSpeed
                };
                // The same three objects are then handed to assetObject, each only when present,
                // so an unset slot adds nothing. The name stored above is how the record refers to
                // each object.
                if (shape.mesh != null)
                {
                    assetObject.AddToData(shape.mesh);
                }
                if (shape.sprite != null)
                {
                    assetObject.AddToData(shape.sprite);
                }
                if (shape.texture != null)
                {
                    assetObject.AddToData(shape.texture);
                }
            }

            if (velocityOverLifeTime.enabled)
            {
                data.VelocityOverLifetimeModuleData = new VelocityOverLifetimeModuleData
                {
                    Space = (int)velocityOverLifeTime.space,
                    X = velocityOverLifeTime.x,
                    Y = velocityOverLifeTime.y,
                    Z = velocityOverLifeTime.z,
                    OrbitalX = velocityOverLifeTime.orbitalX,
                    OrbitalY = velocityOverLifeTime.orbitalY,
                    OrbitalZ = velocityOverLifeTime.orbitalZ,
                    OrbitalOffsetX = velocityOverLifeTime.orbitalOffsetX,
                    OrbitalOffsetY = velocityOverLifeTime.orbitalOffsetY,
                    OrbitalOffsetZ = velocityOverLifeTime.orbitalOffsetZ,
                    Radial = velocityOverLifeTime.radial,
                    SpeedModifier = velocityOverLifeTime.speedModifier,
                };
            }

            // Both the combined Strength and the per-axis StrengthX/Y/Z are copied whichever one
            // separateAxes selects, so a reader must check SeparateAxes to know which applies. The
            // Remap values follow the same pattern with RemapEnabled.
            if (noise.enabled)
            {
                data.NoiseModuleData = new NoiseModuleData
                {
                    Strength = noise.strength,
                    StrengthX = noise.strengthX,
                    StrengthY = noise.strengthY,
                    StrengthZ = noise.strengthZ,
                    SeparateAxes = noise.separateAxes,
                    Frequency = noise.frequency,
                    Damping = noise.damping,
                    Octaves = noise.octaveCount,
                    OctaveScale = noise.octaveScale,
                    Quality = (int)noise.quality,
                    ScrollSpeed = noise.scrollSpeed,
                    Remap = noise.remap,
                    RemapX = noise.remapX,
                    RemapY = noise.remapY,
                    RemapZ = noise.remapZ,
                    RemapEnabled = noise.remapEnabled,
                    PositionAmount = noise.positionAmount,
                    RotationAmount = noise.rotationAmount,
                    SizeAmount = noise.sizeAmount,
                };
            }

            // Same pattern as noise: Limit and LimitX/Y/Z are all kept, and SeparateAxes picks
            // between them.
            if (limitVelocityOverLifetime.enabled)
            {
                data.LimitVelocityOverLifetimeModuleData = new LimitVelocityOverLifetimeModuleData
                {
                    Limit = limitVelocityOverLifetime.limit,
                    LimitX = limitVelocityOverLifetime.limitX,
                    LimitY = limitVelocityOverLifetime.limitY,
                    LimitZ = limitVelocityOverLifetime.limitZ,
                    SeparateAxes = limitVelocityOverLifetime.separateAxes,
                    Space = (int)limitVelocityOverLifetime.space,
                    MultiplyDragByParticleSize = limitVelocityOverLifetime.multiplyDragByParticleSize,
                    MultiplyDragByParticleVelocity = limitVelocityOverLifetime.multiplyDragByParticleVelocity,
                    Dampen = limitVelocityOverLifetime.dampen,
                    Drag = limitVelocityOverLifetime.drag,
                };
            }

            // Inherit velocity and lifetime-by-emitter-speed each keep only their mode or range
            // plus a curve.
            if (inheritVelocity.enabled)
            {
                data.InheritVelocityModuleData = new InheritVelocityModuleData
                {
                    Mode = (int)inheritVelocity.mode,
                    Curve = inheritVelocity.curve
                };
            }

            if (lifetimeByEmitterSpeed.enabled)
            {
                data.LifetimeByEmitterSpeedModuleData = new LifetimeByEmitterSpeedModuleData
                {
                    Range = lifetimeByEmitterSpeed.range,
                    Curve = lifetimeByEmitterSpeed.curve
                };
            }

            // ForceOverLifetimeData breaks from the ModuleData naming of the other properties. Its
            // space enum is stored as an integer like the rest.
            if (forceOverLifetime.enabled)
            {
                data.ForceOverLifetimeData = new ForceOverLifetimeData
                {
                    X = forceOverLifetime.x,
                    Y = forceOverLifetime.y,
                    Z = forceOverLifetime.z,
                    Space = (int)forceOverLifetime.space,
                    Randomized = forceOverLifetime.randomized
                };
            }

            if (colorOverLifetime.enabled)
            {
                data.ColorOverLifetimeModuleData = new ColorOverLifetimeModuleData
                {
                    Color = colorOverLifetime.color
                };
            }

            if (colorBySpeed.enabled)
            {
                data.ColorBySpeedModuleData = new ColorBySpeedModuleData
                {
                    Color = colorBySpeed.color,
                    Range = colorBySpeed.range
                };
            }

            if (sizeOverLifetime.enabled)
            {
                data.SizeOverLifetimeModuleData = new SizeOverLifetimeModuleData
                {
                    X = sizeOverLifetime.x,
                    Y = sizeOverLifetime.y,
                    Z = sizeOverLifetime.z,
                    SeparateAxes = sizeOverLifetime.separateAxes,
                    Size = sizeOverLifetime.size
                };
            }

            // Size by speed and rotation by speed share the BySpeedModuleData type. The size
            // module fills Size and SizeMultiplier, while the rotation block below leaves those
            // two unset.
            if (sizeBySpeed.enabled)
            {
                data.SizeBySpeedModuleData = new BySpeedModuleData
                {
                    Size = sizeBySpeed.size,
                    X = sizeBySpeed.x,
                    Y = sizeBySpeed.y,
                    Z = sizeBySpeed.z,
                    SizeMultiplier = sizeBySpeed.sizeMultiplier,
                    SeparateAxes = sizeBySpeed.separateAxes,
                    Range = sizeBySpeed.range
                };
            }

            if (rotationBySpeed.enabled)
            {
                data.RotationBySpeedModuleData = new BySpeedModuleData
                {
                    X = rotationBySpeed.x,
                    Y = rotationBySpeed.y,
                    Z = rotationBySpeed.z,
                    SeparateAxes = rotationBySpeed.separateAxes,
                    Range = rotationBySpeed.range
                };
            }

            // All trail settings are copied regardless of Mode, so ribbon-only fields such as
            // RibbonCount are present even for per-particle trails; a reader should choose by
            // Mode. The curves and gradients are assigned as Unity types, like those of the main
            // module.
            if (trails.enabled)
            {
                data.TrailsModuleData = new TrailsModuleData
                {
                    Mode = (int)trails.mode,
                    Ratio = trails.ratio,
                    Lifetime = trails.lifetime,
                    MinVertexDistance = trails.minVertexDistance,
                    TextureMode = (int)trails.textureMode,
                    RibbonCount = trails.ribbonCount,
                    ShadowBias = trails.shadowBias,
                    WorldSpace = trails.worldSpace,
                    DieWithParticles = trails.dieWithParticles,
                    SizeAffectsWidth = trails.sizeAffectsWidth,
                    SizeAffectsLifetime = trails.sizeAffectsLifetime,
                    InheritParticleColor = trails.inheritParticleColor,
                    GenerateLightningData = trails.generateLightingData,
                    SplitSubEmitterRibbon = trails.splitSubEmitterRibbons,
                    AttachRibbonsToTransform = trails.attachRibbonsToTransform,
                    ColorOverLifetime = trails.colorOverLifetime,
                    WidthOverTrail = trails.widthOverTrail,
                    ColorOverTrail = trails.colorOverTrail
                };
            }

            // Each module block writes a separate property, so the order of these blocks does not
            // affect the result. Only X, Y, Z and the axis flag are kept for this module.
            if (rotationOverLifetime.enabled)
            {
                data.RotationOverLifetimeModuleData = new RotationOverLifetimeModuleData
                {
                    X = rotationOverLifetime.x,
                    Y = rotationOverLifetime.y,
                    Z = rotationOverLifetime.z,
                    SeparateAxis = rotationOverLifetime.separateAxes,
                };
            }

            // All additions to assetObject have already been made by the time the record is
            // returned.
            return data;
        }
    }
}
