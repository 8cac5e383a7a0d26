using System;
using Newtonsoft.Json;
using LANMERIA.UnityObjects;

namespace LANMERIA
{
    /// <summary>
    /// Represents a game product
    /// </summary>
    public class Product : RegisteredReward
    {
        #region Public Properties

        /// <summary>
        /// Price of the product
        /// </summary>
        [JsonProperty("price")]
        public float Price { get; internal set; }

        /// <summary>
        /// Maximum available quantity of the product
        /// </summary>
        [JsonProperty("maxQuantity")]
        public int MaxQuantity { get; internal set; }

        /// <summary>
        /// Indicates if the product has an infinite quantity
        /// </summary>
        [JsonProperty("infiniteQuantity")]
        public bool InfiniteQuantity { get; internal set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Provides the product price for a specific quantity, according to the product details
        /// </summary>
        /// <param name="quantity">Quantity to obtain the price</param>
        /// <returns>the price for the specified quantity</returns>
        public float GetPrice(int quantity)
        {
            // Price * quantity is computed in float, then rounded to 4 decimals with banker's
            // rounding. For example, Price 0.1 and quantity 3 give about 0.30000001, which rounds
            // to 0.3.
            return (float) Math.Round(Price * quantity, 4, MidpointRounding.ToEven);
        }

        /// <summary>
        /// Provides the product price for a specific quantity, according to the product details and format it with the provided format
        /// </summary>
        /// <param name="quantity">Quantity to obtain the price</param>
        /// <param name="formatNumber">Format of how much digits to keep for string conversation</param>
        /// <returns>the price for the specified quantity in string</returns>
        public string GetPriceString(int quantity, int formatNumber = 4)
        {
            // formatNumber 3 gives "0.###", which keeps up to three decimals and drops trailing
            // zeros: 2.5 prints "2.5". The output uses the current culture's decimal separator. A
            // negative formatNumber throws.
            string format = "0." + new string('#', formatNumber);
            return GetPrice(quantity).ToString(format);
        }

        public string GetProductName()
        {
            // Requires Description to be non-null when QUDOUI.IsDesktopUI is false; then it goes
            // on a second line with its own line breaks removed.
            return !QUDOUI.IsDesktopUI ? Name + "\n" + Description.Replace("\n", "") : Name;
        }
        #endregion
    }
}
