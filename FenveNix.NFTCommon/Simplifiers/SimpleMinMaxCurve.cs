/*
 * Carries a particle MinMaxCurve through serialization as plain fields: the mode enum as an int,
 * the two constants, the multiplier, and each curve as a list of SimpleKeyframe. Converting back
 * rebuilds the struct, and its curves are rebuilt from those keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FenveNix.NFTCommon.Simplifiers
{
    /// <summary>
    /// Serializable stand-in for ParticleSystem.MinMaxCurve: mode, constants, multiplier and the
    /// curves as key lists; converts both ways implicitly.
    /// </summary>
    public class SimpleMinMaxCurve
    {
        public int Mode { get; set; }
        public float ConstantMin { get; set; }
        public float ConstantMax { get; set; }
        public float CurveMultiplier { get; set; }
        public List<SimpleKeyframe> CurveMin { get; set; }
        public List<SimpleKeyframe> CurveMax { get; set; }

        public static implicit operator SimpleMinMaxCurve(ParticleSystem.MinMaxCurve curve)
        {
            // The mode is stored as its numeric enum value, so the cast in the reverse operator
            // restores the same mode.
            return new SimpleMinMaxCurve
            {
                Mode = (int)curve.mode,
                ConstantMin = curve.constantMin,
                ConstantMax = curve.constantMax,
                CurveMultiplier = curve.curveMultiplier,
                CurveMin = SimpleKeyframe.FromCurve(curve.curveMin),
                CurveMax = SimpleKeyframe.FromCurve(curve.curveMax)
            };
        }

        public static implicit operator ParticleSystem.MinMaxCurve(SimpleMinMaxCurve curve)
        {
            // Both constants and both curves are copied whatever the mode, so values the current
            // mode does not use still survive the round trip.
            return new ParticleSystem.MinMaxCurve
            {
                mode = (ParticleSystemCurveMode)curve.Mode,
                constantMin = curve.ConstantMin,
                constantMax = curve.ConstantMax,
                curveMultiplier = curve.CurveMultiplier,
                curveMin = SimpleKeyframe.ToCurve(curve.CurveMin),
                curveMax = SimpleKeyframe.ToCurve(curve.CurveMax)
            };
        }
    }

    /// <summary>
    /// One animation curve key.
    /// </summary>
    public class SimpleKeyframe
    {
        public float Time { get; set; }
        public float Value { get; set; }
        public float InTangent { get; set; }
        public float OutTangent { get; set; }

        /// <summary>
        /// A missing curve stays null both ways.
        /// </summary>
        public static List<SimpleKeyframe> FromCurve(AnimationCurve curve)
        {
            // Each key keeps only its time, value and two tangents; for example, a curve with
            // three keys gives a list of three items.
            return curve?.keys.Select(k => new SimpleKeyframe { Time = k.time, Value = k.value, InTangent = k.inTangent, OutTangent = k.outTangent }).ToList();
        }

        public static AnimationCurve ToCurve(List<SimpleKeyframe> keys)
        {
            // Each stored key becomes a Keyframe with the same time, value and tangents, and the
            // resulting array is passed to a new AnimationCurve.
            return keys == null ? null : new AnimationCurve(keys.Select(k => new Keyframe(k.Time, k.Value, k.InTangent, k.OutTangent)).ToArray());
        }
    }
}
