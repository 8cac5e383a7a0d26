/*
 * Describes a particle system and its renderer as plain settings records built from simplified
 * types such as SimpleMinMaxCurve, SimpleMinMaxGradient and SimpleVector3. ParticleSystemData and
 * ParticleSystemRendererData derive from ComponentData. Each other class is a plain record reached
 * from a ParticleSystemData property. Enum-like settings are kept as int, and meshes, materials,
 * sprites and textures are kept as name strings. SimpleBurst is the only type here with conversion
 * code, turning a ParticleSystem.Burst into a SimpleBurst and back.
 */
using System.Collections.Generic;
using FenveNix.NFTCommon.Simplifiers;
using Cysharp.Threading.Tasks;
using LANMERIA;
using UnityEngine;
using FenveNix.NFTCommon.Data;


namespace FenveNix.NFTCommon.Data
{
    /// <summary>
    /// Each module is a separate reference property that defaults to null. Nothing here creates
    /// them, so any module may be absent unless it has been set.
    /// </summary>
    public class ParticleSystemData : ComponentData
    {
        public MainModuleData MainModuleData { get; set; }
        
        public EmissionModuleData EmissionModuleData { get; set; }
        
        public ShapeModuleData ShapeModuleData { get; set; }
        
        public VelocityOverLifetimeModuleData VelocityOverLifetimeModuleData { get; set; }
        
        public NoiseModuleData NoiseModuleData { get; set; }
        
        public LimitVelocityOverLifetimeModuleData LimitVelocityOverLifetimeModuleData { get; set; }
        
        public InheritVelocityModuleData InheritVelocityModuleData { get; set; }
        
        public LifetimeByEmitterSpeedModuleData LifetimeByEmitterSpeedModuleData { get; set; }
        
        public ForceOverLifetimeData ForceOverLifetimeData { get; set; }
        
        public ColorOverLifetimeModuleData ColorOverLifetimeModuleData { get; set; }
        
        public ColorBySpeedModuleData ColorBySpeedModuleData { get; set; }
        
        /// <summary>
        /// Size-by-speed and rotation-by-speed share the BySpeedModuleData type, so the rotation
        /// entry also carries the Size and SizeMultiplier members.
        /// </summary>
        public BySpeedModuleData SizeBySpeedModuleData { get; set; }
        
        public BySpeedModuleData RotationBySpeedModuleData { get; set; }
        
        public SizeOverLifetimeModuleData SizeOverLifetimeModuleData { get; set; }
        
        public TrailsModuleData TrailsModuleData { get; set; }
        
        public RotationOverLifetimeModuleData RotationOverLifetimeModuleData { get; set; }
    }

    /// <summary>
    /// Holds both a single Size curve and per-axis X, Y and Z curves next to SeparateAxes, plus a
    /// SimpleVector2 Range. This lets it serve either by-speed property on ParticleSystemData.
    /// </summary>
    public class BySpeedModuleData
    {
        public SimpleMinMaxCurve Size{ get; set; }
        
        public SimpleMinMaxCurve X{ get; set; }
        
        public SimpleMinMaxCurve Y{ get; set; }
        
        public SimpleMinMaxCurve Z{ get; set; }
        
        public float SizeMultiplier{ get; set; }
        
        public bool SeparateAxes{ get; set; }
        
        public SimpleVector2 Range{ get; set; }
    }

    /// <summary>
    /// Same single-curve plus per-axis layout as BySpeedModuleData, without a multiplier or range.
    /// </summary>
    public class SizeOverLifetimeModuleData
    {
        public SimpleMinMaxCurve Size { get; set; }
        
        public SimpleMinMaxCurve X { get; set; }
        
        public SimpleMinMaxCurve Y { get; set; }
        
        public SimpleMinMaxCurve Z { get; set; }
        
        public bool SeparateAxes { get; set; }
    }

    
    /// <summary>
    /// Pairs a color gradient with a two-component Range.
    /// </summary>
    public class ColorBySpeedModuleData
    {
        public SimpleMinMaxGradient Color { get; set; }
        
        public SimpleVector2 Range { get; set; }
    }

    public class ForceOverLifetimeData
    {
        public SimpleMinMaxCurve X { get; set; }
        
        public SimpleMinMaxCurve Y { get; set; }
        
        public SimpleMinMaxCurve Z { get; set; }
        
        /// <summary>
        /// Space is an int rather than an enum type, so any integer is accepted here. The same
        /// holds for every int mode, space and type field in this file.
        /// </summary>
        public int Space { get; set; }
        
        public bool Randomized { get; set; }
    }

    
    public class LifetimeByEmitterSpeedModuleData
    {
        public SimpleVector2 Range { get; set; }
        
        public SimpleMinMaxCurve Curve { get; set; }
    }

    public class InheritVelocityModuleData
    {
        public int Mode { get; set; }
        
        public SimpleMinMaxCurve Curve { get; set; }
    }

    /// <summary>
    /// Holds a single Limit curve and per-axis LimitX, LimitY and LimitZ curves under SeparateAxes.
    /// It also holds drag settings: a Drag curve, a Dampen float and two flags that scale drag by
    /// particle size and by velocity.
    /// </summary>
    public class LimitVelocityOverLifetimeModuleData
    {
        public SimpleMinMaxCurve Limit { get; set; }
        
        public SimpleMinMaxCurve LimitX { get; set; }
        
        public SimpleMinMaxCurve LimitY { get; set; }
        
        public SimpleMinMaxCurve LimitZ { get; set; }
        
        public bool SeparateAxes { get; set; }
        
        public int Space { get; set; }
        
        public bool MultiplyDragByParticleSize { get; set; }
        
        public bool MultiplyDragByParticleVelocity { get; set; }
        
        public float Dampen { get; set; }
        
        public SimpleMinMaxCurve Drag { get; set; }
    }

    /// <summary>
    /// Strength and Remap each come as one curve plus X, Y and Z curves. Frequency, Octaves,
    /// OctaveScale and Quality are plain numbers, while ScrollSpeed and the three Amount members
    /// are curves.
    /// </summary>
    public class NoiseModuleData
    {
        public SimpleMinMaxCurve Strength { get; set; }
        
        public SimpleMinMaxCurve StrengthX { get; set; }
        
        public SimpleMinMaxCurve StrengthY { get; set; }
        
        public SimpleMinMaxCurve StrengthZ { get; set; }
        
        public bool SeparateAxes { get; set; }
        
        public float Frequency { get; set; }
        
        public bool Damping { get; set; }
        
        public int Octaves { get; set; }
        
        public float OctaveScale { get; set; }
        
        public int Quality { get; set; }
        
        public SimpleMinMaxCurve ScrollSpeed { get; set; }
        
        public SimpleMinMaxCurve Remap { get; set; }
        
        public SimpleMinMaxCurve RemapX { get; set; }
        
        public SimpleMinMaxCurve RemapY { get; set; }
        
        public SimpleMinMaxCurve RemapZ { get; set; }
        
        public bool RemapEnabled { get; set; }
        
        public SimpleMinMaxCurve PositionAmount { get; set; }
        
        public SimpleMinMaxCurve RotationAmount { get; set; }
        
        public SimpleMinMaxCurve SizeAmount { get; set; }
    }

    
    /// <summary>
    /// Only per-axis X, Y and Z curves, with no single-curve member such as the size modules have.
    /// </summary>
    public class RotationOverLifetimeModuleData
    {
        public SimpleMinMaxCurve X { get; set; }
        
        public SimpleMinMaxCurve Y { get; set; }
        
        public SimpleMinMaxCurve Z { get; set; }
        
        /// <summary>
        /// Spelled SeparateAxis, unlike the SeparateAxes member of the other modules, so anything
        /// that matches members by name treats them as different.
        /// </summary>
        public bool SeparateAxis { get; set; }
    }

    
    /// <summary>
    /// Mode and TextureMode are int codes and RibbonCount is an int count. The rest are floats,
    /// bool switches, the Lifetime and WidthOverTrail curves, and two gradients.
    /// </summary>
    public class TrailsModuleData
    {
        public int Mode { get; set; }
        
        public float Ratio { get; set; }
        
        public SimpleMinMaxCurve Lifetime { get; set; }
        
        public float MinVertexDistance { get; set; }
        
        public int TextureMode { get; set; }
        
        public int RibbonCount { get; set; }
        
        public float ShadowBias { get; set; }
        
        public bool WorldSpace { get; set; }
        
        public bool DieWithParticles { get; set; }
        
        public bool SizeAffectsWidth { get; set; }
        
        public bool SizeAffectsLifetime { get; set; }
        
        public bool InheritParticleColor { get; set; }
        
        public bool GenerateLightningData { get; set; }
        
        public bool SplitSubEmitterRibbon { get; set; }
        
        public bool AttachRibbonsToTransform { get; set; }
        
        public SimpleMinMaxGradient ColorOverLifetime { get; set; }
        
        public SimpleMinMaxCurve WidthOverTrail { get; set; }
        
        public SimpleMinMaxGradient ColorOverTrail { get; set; }
    }

    /// <summary>
    /// Linear X, Y and Z, the orbital curves, the orbital offsets, Radial and SpeedModifier are all
    /// separate curves, with Space as an int code.
    /// </summary>
    public class VelocityOverLifetimeModuleData
    {
        public int Space { get; set; }
        
        public SimpleMinMaxCurve X { get; set; }
        
        public SimpleMinMaxCurve Y { get; set; }
        
        public SimpleMinMaxCurve Z { get; set; }
        
        public SimpleMinMaxCurve OrbitalX { get; set; }
        
        public SimpleMinMaxCurve OrbitalY { get; set; }
        
        public SimpleMinMaxCurve OrbitalZ { get; set; }
        
        public SimpleMinMaxCurve OrbitalOffsetX { get; set; }
        
        public SimpleMinMaxCurve OrbitalOffsetY { get; set; }
        
        public SimpleMinMaxCurve OrbitalOffsetZ { get; set; }
        
        public SimpleMinMaxCurve Radial { get; set; }
        
        public SimpleMinMaxCurve SpeedModifier { get; set; }
    }

    public class ColorOverLifetimeModuleData
    {
        public SimpleMinMaxGradient Color { get; set; }
    }

    /// <summary>
    /// One flat record that sets the int Type beside mesh, sprite, texture, radius and arc
    /// settings. The mesh, sprite and texture themselves are held only as name strings.
    /// </summary>
    public class ShapeModuleData
    {
        public int Type { get; set; }
        
        public float Angle { get; set; }
        
        public float Length { get; set; }
        
        public SimpleVector3 BoxThickness { get; set; }
        
        public float RadiusThickness { get; set; }
        
        public float DonutRadius { get; set; }
        
        public SimpleVector3 Position { get; set; }
        
        public SimpleVector3 Rotation { get; set; }
        
        public SimpleVector3 Scale { get; set; }
        
        public int MeshMaterialIndex { get; set; }
        
        public float MeshNormalOffset { get; set; }
        
        public int MeshSpawnMode { get; set; }
        
        public float MeshSpawnSpread { get; set; }
        
        public SimpleMinMaxCurve MeshSpawnSpeed { get; set; }
        
        public string MeshName { get; set; }
        
        public string SpriteName { get; set; }
        
        public bool UseMeshMaterialIndex { get; set; }
        
        public bool UseMeshColors { get; set; }
        
        public bool AlignToDirection { get; set; }
        
        public string TextureName { get; set; }
        
        public int TextureClipChannel { get; set; }
        
        public float TextureClipThreshold { get; set; }
        
        public int TextureUvChannel { get; set; }
        
        public bool TextureColorAffectsParticles { get; set; }
        
        public bool TextureAlphaAffectsParticles { get; set; }
        
        public bool TextureBilinearFiltering { get; set; }
        
        public float RandomizeDirection { get; set; }
        
        public float SpherizeDirection { get; set; }
        
        public float RandomizePosition { get; set; }
        
        public float Radius { get; set; }
        
        /// <summary>
        /// Radius and Arc share one layout: a value, an int mode, a spread and a speed curve.
        /// </summary>
        public int RadiusMode { get; set; }
        
        public float RadiusSpread { get; set; }
        
        public SimpleMinMaxCurve RadiusSpeed { get; set; }
        
        public float Arc { get; set; }
        
        public int ArcMode { get; set; }
        
        public float ArcSpread { get; set; }
        
        public SimpleMinMaxCurve ArcSpeed { get; set; }
    }

    /// <summary>
    /// BurstCount is its own int and is not derived from Bursts. Bursts is a list of SimpleBurst,
    /// which converts to and from ParticleSystem.Burst.
    /// </summary>
    public class EmissionModuleData
    {
        public int BurstCount { get; set; }
        
        public SimpleMinMaxCurve RateOverTime { get; set; }
        
        public SimpleMinMaxCurve RateOverDistance { get; set; }
        
        public List<SimpleBurst> Bursts { get; set; }
    }

    /// <summary>
    /// Holds the five values of a ParticleSystem.Burst: time, count, cycle count, repeat interval
    /// and probability.
    /// </summary>
    public class SimpleBurst
    {
        public float Time { get; set; }
        
        public SimpleMinMaxCurve Count { get; set; }
        
        public int CycleCount { get; set; }
        
        public float RepeatInterval { get; set; }
        
        public float Probability { get; set; }
        
        /// <summary>
        /// Copies each Burst value. Assigning burst.count, a ParticleSystem.MinMaxCurve, to Count
        /// relies on an implicit conversion declared on SimpleMinMaxCurve.
        /// </summary>
        public static implicit operator SimpleBurst(ParticleSystem.Burst burst)
        {
            return new SimpleBurst
            {
                Time = burst.time,
                Count = burst.count,
                CycleCount = burst.cycleCount,
                RepeatInterval = burst.repeatInterval,
                Probability = burst.probability
            };
        }

        /// <summary>
        /// The Burst constructor used here takes only time, count, cycle count and interval, so
        /// probability is set in the initializer; otherwise it would keep whatever the constructor
        /// sets. For example, Time 0.5, Count 10, CycleCount 3, RepeatInterval 0.2 and Probability
        /// 0.75 become a Burst with those same five values.
        /// </summary>
        public static implicit operator ParticleSystem.Burst(SimpleBurst simpleBurst)
        {
            return new ParticleSystem.Burst(simpleBurst.Time, simpleBurst.Count, simpleBurst.CycleCount,
                simpleBurst.RepeatInterval)
            {
                probability = simpleBurst.Probability
            };
        }
    }

    /// <summary>
    /// Size and rotation each come as a 3D flag with a single curve and separate X, Y and Z curves:
    /// StartSize3D with StartSize and StartSizeX to Z, and StartRotation3D with StartRotation and
    /// StartRotationX to Z.
    /// </summary>
    public class MainModuleData
    {
        public float Duration { get; set; }
        
        public bool Loop { get; set; }
        
        public bool PreWarm { get; set; }
        
        public SimpleMinMaxCurve StartDelay { get; set; }
        
        public SimpleMinMaxCurve StartLifetime { get; set; }
        
        public SimpleMinMaxCurve StartSpeed { get; set; }
        
        public bool StartSize3D { get; set; }
        
        public SimpleMinMaxCurve StartSize { get; set; }
        
        public SimpleMinMaxCurve StartSizeX { get; set; }
        
        public SimpleMinMaxCurve StartSizeY { get; set; }
        
        public SimpleMinMaxCurve StartSizeZ { get; set; }
        
        public bool StartRotation3D { get; set; }
        
        public SimpleMinMaxCurve StartRotation { get; set; }
        
        public SimpleMinMaxCurve StartRotationX { get; set; }
        
        public SimpleMinMaxCurve StartRotationY { get; set; }
        
        public SimpleMinMaxCurve StartRotationZ { get; set; }
        
        public float FlipRotation { get; set; }
        
        public SimpleMinMaxGradient StartColor { get; set; }
        
        public SimpleMinMaxCurve GravityModifier { get; set; }
        
        public int SimulationSpace { get; set; }
        
        /// <summary>
        /// Held as an int, not an object reference; what the number refers to is left to the code
        /// that fills it.
        /// </summary>
        public int CustomSimulationSpace { get; set; }
        
        public float SimulationSpeed { get; set; }
        
        public bool UseUnscaledTime { get; set; }
        
        public int ScalingMode { get; set; }
        
        public bool PlayOnAwake { get; set; }
        
        public int MaxParticles { get; set; }
        
        public int EmitterVelocityMode { get; set; }
        
        public int StopAction { get; set; }
        
        public int RingBufferMode { get; set; }
        
        public SimpleVector2 RingBufferLoopRange { get; set; }
        
        public int CullingMode { get; set; }
    }

    /// <summary>
    /// Derives from ComponentData like ParticleSystemData, so it is its own component record rather
    /// than a module inside it. Meshes and materials are referenced by name strings.
    /// </summary>
    public class ParticleSystemRendererData : ComponentData
    {
        public int MotionVectorGenerationMode { get; set; }
        
        public int LightProbeUsage { get; set; }
        
        public int ReflectionProbeUsage { get; set; }
        
        public int RenderMode { get; set; }
        
        /// <summary>
        /// One name per render mesh, whereas MaterialName and TrailMaterialName each hold a single
        /// name.
        /// </summary>
        public string[] MeshNames { get; set; }
        
        public float CameraVelocityScale { get; set; }
        
        public float VelocityScale { get; set; }
        
        public float LengthScale { get; set; }
        
        public bool FreeformStretching { get; set; }
        
        public bool RotateWithStretchDirection { get; set; }
        
        public int NormalDirection { get; set; }
        
        public string MaterialName { get; set; }
        
        public string TrailMaterialName { get; set; }
        
        public int SortMode { get; set; }
        
        public float SortingFudge { get; set; }
        
        public float MinParticleSize { get; set; }
        
        public float MaxParticleSize { get; set; }
        
        public int Alignment { get; set; }
        
        public SimpleVector3 Flip { get; set; }
        
        public bool AllowRoll { get; set; }
        
        public SimpleVector3 Pivot { get; set; }
        
        public int MaskInteraction { get; set; }
        
        public int ShadowCastingMode { get; set; }
        
        public bool ReceiveShadows { get; set; }
        
        public float ShadowBias { get; set; }
        
        /// <summary>
        /// Vertex streams are held as an array of int codes.
        /// </summary>
        public int[] CustomVertexStreams { get; set; }
    }
}
