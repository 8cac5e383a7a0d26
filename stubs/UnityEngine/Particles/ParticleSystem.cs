// Stand-in for UnityEngine.ParticleSystem (the Unity engine is not available here): the modules are plain data kept on the
// system (a module read from the system and changed changes the system), Play/Stop keep the state; nothing is simulated or drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemEmitterVelocityMode { Transform = 0, Rigidbody = 1, Custom = 2 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }
    public enum ParticleSystemRingBufferMode { Disabled = 0, PauseUntilReplaced = 1, LoopUntilReplaced = 2 }
    public enum ParticleSystemCullingMode { Automatic = 0, PauseAndCatchup = 1, Pause = 2, AlwaysSimulate = 3 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, ConeVolume = 8, Circle = 10, SingleSidedEdge = 12, MeshRenderer = 13, SkinnedMeshRenderer = 14, BoxShell = 15, BoxEdge = 16, Donut = 17, Rectangle = 18, Sprite = 19, SpriteRenderer = 20 }
    public enum ParticleSystemShapeMultiModeValue { Random = 0, Loop = 1, PingPong = 2, BurstSpread = 3 }
    public enum ParticleSystemShapeTextureChannel { Red = 0, Green = 1, Blue = 2, Alpha = 3 }
    public enum ParticleSystemNoiseQuality { Low = 0, Medium = 1, High = 2 }
    public enum ParticleSystemInheritVelocityMode { Initial = 0, Current = 1 }
    public enum ParticleSystemTrailMode { PerParticle = 0, Ribbon = 1 }
    public enum ParticleSystemTrailTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed partial class ParticleSystem : Component
    {
        public MainModule main { get; } = new MainModule();
        public EmissionModule emission { get; } = new EmissionModule { enabled = true };
        public ShapeModule shape { get; } = new ShapeModule { enabled = true };
        public VelocityOverLifetimeModule velocityOverLifetime { get; } = new VelocityOverLifetimeModule();
        public NoiseModule noise { get; } = new NoiseModule();
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime { get; } = new LimitVelocityOverLifetimeModule();
        public InheritVelocityModule inheritVelocity { get; } = new InheritVelocityModule();
        public LifetimeByEmitterSpeedModule lifetimeByEmitterSpeed { get; } = new LifetimeByEmitterSpeedModule();
        public ForceOverLifetimeModule forceOverLifetime { get; } = new ForceOverLifetimeModule();
        public ColorOverLifetimeModule colorOverLifetime { get; } = new ColorOverLifetimeModule();
        public ColorBySpeedModule colorBySpeed { get; } = new ColorBySpeedModule();
        public SizeOverLifetimeModule sizeOverLifetime { get; } = new SizeOverLifetimeModule();
        public SizeBySpeedModule sizeBySpeed { get; } = new SizeBySpeedModule();
        public RotationOverLifetimeModule rotationOverLifetime { get; } = new RotationOverLifetimeModule();
        public RotationBySpeedModule rotationBySpeed { get; } = new RotationBySpeedModule();
        public TrailModule trails { get; } = new TrailModule();

        public bool isPlaying { get; private set; }
        public bool isEmitting { get; private set; }
        public bool isStopped => !isPlaying;

        public void Play() => Play(true);
        public void Play(bool withChildren) { isPlaying = isEmitting = true; ForChildren(withChildren, p => p.Play(false)); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            isEmitting = false;
            // StopEmitting leaves isPlaying as it was, because no particles exist here to die out.
            // In Unity, isPlaying turns false once the remaining particles are gone.
            isPlaying = stopBehavior == ParticleSystemStopBehavior.StopEmitting && isPlaying;
            ForChildren(withChildren, p => p.Stop(false, stopBehavior));
        }

        private void ForChildren(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren) return;
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this)) action(p);
        }

        [Serializable]
        public partial struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get => constantMax; set => constantMax = value; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get => curveMax; set => curveMax = value; }
            public AnimationCurve curveMin { get; set; }
            public AnimationCurve curveMax { get; set; }

            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; curveMax = curve; }
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this() { mode = ParticleSystemCurveMode.TwoCurves; curveMultiplier = multiplier; curveMin = min; curveMax = max; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);

            // lerpFactor picks between the two constants or curves.
            public float Evaluate(float time, float lerpFactor = 1f) => mode switch
            {
                ParticleSystemCurveMode.Constant => constantMax,
                ParticleSystemCurveMode.TwoConstants => Mathf.Lerp(constantMin, constantMax, lerpFactor),
                ParticleSystemCurveMode.Curve => (curveMax?.Evaluate(time) ?? 0f) * curveMultiplier,
                _ => Mathf.Lerp(curveMin?.Evaluate(time) ?? 0f, curveMax?.Evaluate(time) ?? 0f, lerpFactor) * curveMultiplier
            };
        }

        [Serializable]
        public partial struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get => colorMax; set => colorMax = value; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get => gradientMax; set => gradientMax = value; }
            public Gradient gradientMin { get; set; }
            public Gradient gradientMax { get; set; }

            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; gradientMax = gradient; }
            public MinMaxGradient(Gradient min, Gradient max) : this() { mode = ParticleSystemGradientMode.TwoGradients; gradientMin = min; gradientMax = max; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        [Serializable]
        public partial struct Burst
        {
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }
            public float probability { get; set; }

            public Burst(float _time, MinMaxCurve _count, int _cycleCount, float _repeatInterval)
            {
                time = _time; count = _count; cycleCount = _cycleCount; repeatInterval = _repeatInterval; probability = 1f;
            }
        }

        [Serializable]
        public partial class MainModule
        {
            public float duration { get; set; } = 5f;
            public bool loop { get; set; } = true;
            public bool prewarm { get; set; }
            public MinMaxCurve startDelay { get; set; }
            public MinMaxCurve startLifetime { get; set; } = 5f;
            public MinMaxCurve startSpeed { get; set; } = 5f;
            public bool startSize3D { get; set; }
            public MinMaxCurve startSize { get; set; } = 1f;
            public MinMaxCurve startSizeX { get; set; } = 1f;
            public MinMaxCurve startSizeY { get; set; } = 1f;
            public MinMaxCurve startSizeZ { get; set; } = 1f;
            public bool startRotation3D { get; set; }
            public MinMaxCurve startRotation { get; set; }
            public MinMaxCurve startRotationX { get; set; }
            public MinMaxCurve startRotationY { get; set; }
            public MinMaxCurve startRotationZ { get; set; }
            public float flipRotation { get; set; }
            public MinMaxGradient startColor { get; set; } = Color.white;
            public MinMaxCurve gravityModifier { get; set; }
            public ParticleSystemSimulationSpace simulationSpace { get; set; }
            public Transform customSimulationSpace { get; set; }
            public float simulationSpeed { get; set; } = 1f;
            public bool useUnscaledTime { get; set; }
            public ParticleSystemScalingMode scalingMode { get; set; } = ParticleSystemScalingMode.Local;
            public bool playOnAwake { get; set; } = true;
            public int maxParticles { get; set; } = 1000;
            public ParticleSystemEmitterVelocityMode emitterVelocityMode { get; set; }
            public ParticleSystemStopAction stopAction { get; set; }
            public ParticleSystemRingBufferMode ringBufferMode { get; set; }
            public Vector2 ringBufferLoopRange { get; set; } = new Vector2(0f, 1f);
            public ParticleSystemCullingMode cullingMode { get; set; }
        }

        [Serializable]
        public partial class EmissionModule
        {
            private List<Burst> bursts = new List<Burst>();
            public bool enabled { get; set; }
            public MinMaxCurve rateOverTime { get; set; } = 10f;
            public MinMaxCurve rateOverDistance { get; set; }

            public int burstCount
            {
                get => bursts.Count;
                set
                {
                    while (bursts.Count < value) bursts.Add(new Burst(0f, 30f, 1, 0.01f));
                    if (bursts.Count > value) bursts.RemoveRange(value, bursts.Count - value);
                }
            }

            public int GetBursts(Burst[] target)
            {
                int n = Math.Min(target.Length, bursts.Count);
                bursts.CopyTo(0, target, 0, n);
                return n;
            }

            public void SetBursts(Burst[] source) => bursts = new List<Burst>(source);
            public void SetBurst(int index, Burst burst) => bursts[index] = burst;
            public Burst GetBurst(int index) => bursts[index];
        }

        [Serializable]
        public partial class ShapeModule
        {
            public bool enabled { get; set; }
            public ParticleSystemShapeType shapeType { get; set; } = ParticleSystemShapeType.Cone;
            public float angle { get; set; } = 25f;
            public float length { get; set; } = 5f;
            public Vector3 boxThickness { get; set; }
            public float radiusThickness { get; set; } = 1f;
            public float donutRadius { get; set; } = 0.2f;
            public Vector3 position { get; set; }
            public Vector3 rotation { get; set; }
            public Vector3 scale { get; set; } = Vector3.one;
            public int meshMaterialIndex { get; set; }
            public float normalOffset { get; set; }
            public ParticleSystemShapeMultiModeValue meshSpawnMode { get; set; }
            public float meshSpawnSpread { get; set; }
            public MinMaxCurve meshSpawnSpeed { get; set; } = 1f;
            public Mesh mesh { get; set; }
            public Sprite sprite { get; set; }
            public bool useMeshMaterialIndex { get; set; }
            public bool useMeshColors { get; set; } = true;
            public bool alignToDirection { get; set; }
            public Texture2D texture { get; set; }
            public ParticleSystemShapeTextureChannel textureClipChannel { get; set; } = ParticleSystemShapeTextureChannel.Alpha;
            public float textureClipThreshold { get; set; }
            public int textureUVChannel { get; set; }
            public bool textureColorAffectsParticles { get; set; } = true;
            public bool textureAlphaAffectsParticles { get; set; } = true;
            public bool textureBilinearFiltering { get; set; }
            public float randomDirectionAmount { get; set; }
            public float sphericalDirectionAmount { get; set; }
            public float randomPositionAmount { get; set; }
            public float radius { get; set; } = 1f;
            public ParticleSystemShapeMultiModeValue radiusMode { get; set; }
            public float radiusSpread { get; set; }
            public MinMaxCurve radiusSpeed { get; set; } = 1f;
            public float arc { get; set; } = 360f;
            public ParticleSystemShapeMultiModeValue arcMode { get; set; }
            public float arcSpread { get; set; }
            public MinMaxCurve arcSpeed { get; set; } = 1f;
        }

        [Serializable]
        public partial class VelocityOverLifetimeModule
        {
            public bool enabled { get; set; }
            public ParticleSystemSimulationSpace space { get; set; }
            public MinMaxCurve x { get; set; }
            public MinMaxCurve y { get; set; }
            public MinMaxCurve z { get; set; }
            public MinMaxCurve orbitalX { get; set; }
            public MinMaxCurve orbitalY { get; set; }
            public MinMaxCurve orbitalZ { get; set; }
            public MinMaxCurve orbitalOffsetX { get; set; }
            public MinMaxCurve orbitalOffsetY { get; set; }
            public MinMaxCurve orbitalOffsetZ { get; set; }
            public MinMaxCurve radial { get; set; }
            public MinMaxCurve speedModifier { get; set; } = 1f;
        }

        [Serializable]
        public partial class NoiseModule
        {
            public bool enabled { get; set; }
            public MinMaxCurve strength { get; set; } = 1f;
            public MinMaxCurve strengthX { get; set; } = 1f;
            public MinMaxCurve strengthY { get; set; } = 1f;
            public MinMaxCurve strengthZ { get; set; } = 1f;
            public bool separateAxes { get; set; }
            public float frequency { get; set; } = 0.5f;
            public bool damping { get; set; } = true;
            public int octaveCount { get; set; } = 1;
            public float octaveScale { get; set; } = 2f;
            public ParticleSystemNoiseQuality quality { get; set; } = ParticleSystemNoiseQuality.High;
            public MinMaxCurve scrollSpeed { get; set; }
            public MinMaxCurve remap { get; set; }
            public MinMaxCurve remapX { get; set; }
            public MinMaxCurve remapY { get; set; }
            public MinMaxCurve remapZ { get; set; }
            public bool remapEnabled { get; set; }
            public MinMaxCurve positionAmount { get; set; } = 1f;
            public MinMaxCurve rotationAmount { get; set; }
            public MinMaxCurve sizeAmount { get; set; }
        }

        [Serializable]
        public partial class LimitVelocityOverLifetimeModule
        {
            public bool enabled { get; set; }
            public MinMaxCurve limit { get; set; } = 1f;
            public MinMaxCurve limitX { get; set; } = 1f;
            public MinMaxCurve limitY { get; set; } = 1f;
            public MinMaxCurve limitZ { get; set; } = 1f;
            public bool separateAxes { get; set; }
            public ParticleSystemSimulationSpace space { get; set; }
            public bool multiplyDragByParticleSize { get; set; } = true;
            public bool multiplyDragByParticleVelocity { get; set; } = true;
            public float dampen { get; set; }
            public MinMaxCurve drag { get; set; }
        }

        [Serializable]
        public partial class InheritVelocityModule
        {
            public bool enabled { get; set; }
            public ParticleSystemInheritVelocityMode mode { get; set; }
            public MinMaxCurve curve { get; set; }
        }

        [Serializable]
        public partial class LifetimeByEmitterSpeedModule
        {
            public bool enabled { get; set; }
            public Vector2 range { get; set; } = new Vector2(0f, 1f);
            public MinMaxCurve curve { get; set; } = 1f;
        }

        [Serializable]
        public partial class ForceOverLifetimeModule
        {
            public bool enabled { get; set; }
            public MinMaxCurve x { get; set; }
            public MinMaxCurve y { get; set; }
            public MinMaxCurve z { get; set; }
            public ParticleSystemSimulationSpace space { get; set; }
            public bool randomized { get; set; }
        }

        [Serializable]
        public partial class ColorOverLifetimeModule
        {
            public bool enabled { get; set; }
            public MinMaxGradient color { get; set; } = Color.white;
        }

        [Serializable]
        public partial class ColorBySpeedModule
        {
            public bool enabled { get; set; }
            public MinMaxGradient color { get; set; } = Color.white;
            public Vector2 range { get; set; } = new Vector2(0f, 1f);
        }

        [Serializable]
        public partial class SizeOverLifetimeModule
        {
            public bool enabled { get; set; }
            public MinMaxCurve size { get; set; } = 1f;
            public MinMaxCurve x { get; set; } = 1f;
            public MinMaxCurve y { get; set; } = 1f;
            public MinMaxCurve z { get; set; } = 1f;
            public bool separateAxes { get; set; }
        }

        [Serializable]
        public partial class SizeBySpeedModule
        {
            public bool enabled { get; set; }
            public MinMaxCurve size { get; set; } = 1f;
            public MinMaxCurve x { get; set; } = 1f;
            public MinMaxCurve y { get; set; } = 1f;
            public MinMaxCurve z { get; set; } = 1f;
            public float sizeMultiplier { get; set; } = 1f;
            public bool separateAxes { get; set; }
            public Vector2 range { get; set; } = new Vector2(0f, 1f);
        }

        [Serializable]
        public partial class RotationOverLifetimeModule
        {
            public bool enabled { get; set; }
            public MinMaxCurve x { get; set; }
            public MinMaxCurve y { get; set; }
            public MinMaxCurve z { get; set; }
            public bool separateAxes { get; set; }
        }

        [Serializable]
        public partial class RotationBySpeedModule
        {
            public bool enabled { get; set; }
            public MinMaxCurve x { get; set; }
            public MinMaxCurve y { get; set; }
            public MinMaxCurve z { get; set; }
            public bool separateAxes { get; set; }
            public Vector2 range { get; set; } = new Vector2(0f, 1f);
        }

        [Serializable]
        public partial class TrailModule
        {
            public bool enabled { get; set; }
            public ParticleSystemTrailMode mode { get; set; }
            public float ratio { get; set; } = 1f;
            public MinMaxCurve lifetime { get; set; } = 1f;
            public float minVertexDistance { get; set; } = 0.2f;
            public ParticleSystemTrailTextureMode textureMode { get; set; }
            public int ribbonCount { get; set; } = 1;
            public float shadowBias { get; set; } = 0.5f;
            public bool worldSpace { get; set; }
            public bool dieWithParticles { get; set; } = true;
            public bool sizeAffectsWidth { get; set; } = true;
            public bool sizeAffectsLifetime { get; set; }
            public bool inheritParticleColor { get; set; } = true;
            public bool generateLightingData { get; set; }
            public bool splitSubEmitterRibbons { get; set; }
            public bool attachRibbonsToTransform { get; set; }
            public MinMaxGradient colorOverLifetime { get; set; } = Color.white;
            public MinMaxCurve widthOverTrail { get; set; } = 1f;
            public MinMaxGradient colorOverTrail { get; set; } = Color.white;
        }
    }
}
