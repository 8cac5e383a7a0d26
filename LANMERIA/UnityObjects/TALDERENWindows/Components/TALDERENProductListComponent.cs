/*
 * Lists the user's purchased products, newest first. Each user update passes user.Products to
 * FillList. The override sorts that list in place, lets the base class handle the empty state, and
 * then TALDERENUtils.FillWithObjects fills the rows. Each row gets its price from the
 * TALDERENGame.Products entry with a matching alias, shows name, quantity, total and unit price,
 * and gives the purchase date in local time as a short date.
 */
using Newtonsoft.Json.Linq;
using LANMERIA.UnityObjects.TALDERENWindows.UIElements;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    using Users;

    public class TALDERENProductListComponent : TALDERENListComponent<QUDOUIRewardDescriptionObject, ProductData>
    {
        public override void OnComponentAddListeners()
        {
            base.OnComponentAddListeners();

            // seeAllButton is used without a null check here and in removal, so it must be
            // assigned.
            seeAllButton.onClick.AddListener(() =>
            {
            });
        }

        public override void OnComponentRemoveListeners()
        {
            base.OnComponentRemoveListeners();

            seeAllButton.onClick.RemoveAllListeners();
        }

        public override void OnComponentUserUpdate(TALDERENUser user)
        {
            base.OnComponentUserUpdate(user);

            FillList(user.Products);
        }

        protected override void FillList(List<ProductData> products)
        {
            // Sorts the caller's list itself, so user.Products stays reordered. A null list throws
            // here before the base null check runs, and an unparseable LastPurchased throws
            // FormatException from DateTime.Parse.
            products.Sort((a, b) => DateTime.Parse(b.LastPurchased).CompareTo(DateTime.Parse(a.LastPurchased)));

            base.FillList(products);

            TALDERENUtils.FillWithObjects(products, ListObjects, listObject, listContentArea, 0, (container, product) =>
            {
                Product levelProduct = TALDERENGame.Products.FirstOrDefault(ach => ach.Alias == product.Alias);

                // Purchases whose alias is missing from TALDERENGame.Products leave their row
                // without values.
                if (levelProduct == null)
                {
                    return;
                }

                float productPrice = levelProduct.Price;
                // Converted to local time, then formatted with the current culture's short date
                // pattern ("d").
                string productPurchaseData = DateTime.Parse(product.LastPurchased).ToLocalTime().ToString("d", CultureInfo.CurrentCulture);

                // Example: price 2.5 and quantity 4 give a total of "10" and a unit price of
                // "2.5"; both numbers use the current culture's format.
                container.SetValues(
                    null,
                    product.Name,
                    product.Quantity.ToString(),
                    (productPrice * product.Quantity).ToString(),
                    productPrice.ToString(),
                    productPurchaseData);
            });
        }
    }
}
