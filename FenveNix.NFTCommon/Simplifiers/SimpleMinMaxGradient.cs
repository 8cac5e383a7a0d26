/*
 * Carries a particle MinMaxGradient through serialization: the mode enum as an int, the two
 * colours through ColorSerializer, and the two gradients as SimpleGradient. SimpleGradient splits
 * a Gradient into its blend mode and parallel arrays of colour keys, alpha keys and their times,
 * and builds a new Gradient from those arrays.
 */
using System.Linq;
using FenveNix.NFTCommon.Serializers;
using Newtonsoft.Json;
using UnityEngine;

namespace FenveNix.NFTCommon.Simplifiers
{
    /// <summary>
    /// Serializable stand-in for ParticleSystem.MinMaxGradient: mode, the two colours and the two
    /// gradients; converts both ways implicitly.
    /// </summary>
    public class SimpleMinMaxGradient
    {
        public int Mode { get; set; }

        [JsonConverter(typeof(ColorSerializer))]
        public Color ColorMin { get; set; }

        [JsonConverter(typeof(ColorSerializer))]
        public Color ColorMax { get; set; }

        public SimpleGradient GradientMin { get; set; }
        public SimpleGradient GradientMax { get; set; }

        public static implicit operator SimpleMinMaxGradient(ParticleSystem.MinMaxGradient gradient)
        {
            // The mode is stored as its numeric value and cast back in the reverse operator. All
            // four colour and gradient values are kept whatever the mode.
            return new SimpleMinMaxGradient
            {
                Mode = (int)gradient.mode,
                ColorMin = gradient.colorMin,
                ColorMax = gradient.colorMax,
                GradientMin = SimpleGradient.FromGradient(gradient.gradientMin),
                GradientMax = SimpleGradient.FromGradient(gradient.gradientMax)
            };
        }

        public static implicit operator ParticleSystem.MinMaxGradient(SimpleMinMaxGradient gradient)
        {
            return new ParticleSystem.MinMaxGradient
            {
                mode = (ParticleSystemGradientMode)gradient.Mode,
                colorMin = gradient.ColorMin,
                colorMax = gradient.ColorMax,
                gradientMin = SimpleGradient.ToGradient(gradient.GradientMin),
                gradientMax = SimpleGradient.ToGradient(gradient.GradientMax)
            };
        }
    }

    /// <summary>
    /// A gradient's blend mode and its colour and alpha keys, as parallel value and time arrays.
    /// </summary>
    public class SimpleGradient
    {
        public int Mode { get; set; }

        /// <summary>
        /// ItemConverterType applies ColorSerializer to each element of the array, not to the array
        /// as a whole.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(ColorSerializer))]
        public Color[] Colors { get; set; }

        public float[] ColorTimes { get; set; }
        public float[] Alphas { get; set; }
        public float[] AlphaTimes { get; set; }

        /// <summary>
        /// A missing gradient stays null both ways.
        /// </summary>
        public static SimpleGradient FromGradient(Gradient gradient)
        {
            if (gradient == null)
            {
                return null;
            }

            // Colors[i] and ColorTimes[i] come from the same key, so these two arrays always have
            // equal length; the same holds for Alphas and AlphaTimes.
            return new SimpleGradient
            {
                Mode = (int)gradient.mode,
                Colors = gradient.colorKeys.Select(k => k.color).ToArray(),
                ColorTimes = gradient.colorKeys.Select(k => k.time).ToArray(),
                Alphas = gradient.alphaKeys.Select(k => k.alpha).ToArray(),
                AlphaTimes = gradient.alphaKeys.Select(k => k.time).ToArray()
            };
        }

        public static Gradient ToGradient(SimpleGradient gradient)
        {
            if (gradient == null)
            {
                return null;
            }

            var result = new Gradient { mode = (GradientMode)gradient.Mode };
            // Each colour is paired with the time at its own index, so ColorTimes must be at least
            // as long as Colors. For example, two colours at times 0 and 1 give the keys (c0, 0)
            // and (c1, 1). Alpha keys are built the same way.
            result.SetKeys(gradient.Colors.Select((c, i) => new GradientColorKey(c, gradient.ColorTimes[i])).ToArray(),
                gradient.Alphas.Select((a, i) => new GradientAlphaKey(a, gradient.AlphaTimes[i])).ToArray());
            return result;
        }
    }
}
