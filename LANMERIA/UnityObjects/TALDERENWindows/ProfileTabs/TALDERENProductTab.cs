/*
 * Lists the products the user has bought, newest purchase first, each time the user refreshes.
 * Prices come from the game's product catalogue matched by alias, and each row shows name,
 * quantity, total, unit price and local purchase date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LANMERIA.Users;
using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENWindows.ProfileTabs
{
    public class TALDERENProductTab : TALDERENTab
    {
        [Header("Objects")]
        [Space(10f)]
        [SerializeField]
        private GameObject noProductGO;

        [SerializeField] private Transform productContentArea;
        [SerializeField] private QUDOUIRewardDescriptionObject mainProductObject;

        /// <summary>
        /// Rows reused across refreshes; created lazily on the first call.
        /// </summary>
        private List<QUDOUIRewardDescriptionObject> _productListObjects;

        internal override void OnUserRefresh(TALDERENUser user)
        {
            base.OnUserRefresh(user);
            RefreshProducts(user.Products);
        }

        private void RefreshProducts(IEnumerable<ProductData> products)
        {
            if (_productListObjects == null)
                _productListObjects = new List<QUDOUIRewardDescriptionObject>();

            // Products are copied into a new list so sorting leaves the user's collection
            // untouched; the comparer puts b before a to order by parsed LastPurchased descending.
            var sortedProducts = new List<ProductData>();
            sortedProducts.AddRange(products);
            sortedProducts.Sort((a, b) =>
                DateTime.Parse(b.LastPurchased).CompareTo(DateTime.Parse(a.LastPurchased)));

            if (sortedProducts.Count == 0)
            {
                noProductGO.SetActive(true);
                foreach (var item in _productListObjects) item.gameObject.SetActive(false);
            }
            else
            {
                noProductGO.SetActive(false);

                TALDERENUtils.FillWithObjects(sortedProducts, _productListObjects, mainProductObject, productContentArea, 0,
                    (container, product) =>
                    {
                        // If no catalogue product has this alias, the row's values are not set.
                        var productFromGame = TALDERENGame.Products.FirstOrDefault(ach => ach.Alias == product.Alias);
                        if (productFromGame == null) return;

                        var price = productFromGame.Price;
                        var date = DateTime.Parse(product.LastPurchased).ToLocalTime()
                            .ToString("d", CultureInfo.CurrentCulture);

                        // The total is unit price times quantity, e.g. price 5 and quantity 3 give
                        // "15".
                        container.SetValues(
                            null,
                            product.Name,
                            product.Quantity.ToString(),
                            (price * product.Quantity).ToString(),
                            price.ToString(),
                            date);
                    });
            }
        }
    }
}
