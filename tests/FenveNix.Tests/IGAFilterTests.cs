/*
 * Checks the asset filters and sorters against three IGAData entries. The entries differ in name
 * case, in type, in import flag and in template ID. Each filter component is built on its own
 * dropdown, set to a chosen option, and its specification or comparator is applied to the list.
 */
using System.Collections.Generic;
using System.Linq;
using LANMERIA.Data;
using LANMERIA.UnityObjects.UI;
using TMPro;
using UnityEngine;
using Xunit;

namespace FenveNix.Tests
{
    public class IGAFilterTests
    {
        private readonly List<IGAData> _assets = new List<IGAData>
        {
            new IGAData { TemplateID = 3, Name = "Desert Pistol", Type = "Weapon.Pistol" },
            new IGAData { TemplateID = 5, Name = "assault rifle", Type = "Weapon.Rifle" },
            new IGAData { TemplateID = 7, Name = "Blue Car", Type = "Car" },
        };

        /// <summary>
        /// Names come back in list order, so expected arrays follow the list's current order.
        /// </summary>
        private string[] Pick(ISpecificationFilter<IGAData> specification) =>
            _assets.Where(specification.IsSatisfiedBy).Select(asset => asset.Name).ToArray();

        // A filter component on its dropdown, with the option a player picked.
        private static T Chosen<T>(string option) where T : MonoBehaviour
        {
            var gameObject = new GameObject(typeof(T).Name);
            var dropdown = gameObject.AddComponent<TMP_Dropdown>();
            var component = gameObject.AddComponent<T>();
            // The option is found by its text, so the test does not depend on the option order.
            dropdown.value = dropdown.options.FindIndex(o => o.text == option);
            return component;
        }

        [Fact]
        public void SpecificationsPickByNameTypeAndImportAndTheSorterOrders()
        {
            // Only the pistol is imported, so Imported yields one name and Non Imported the other
            // two.
            _assets[0].SetImported(true);

            // Upper-case "PISTOL" still matches "Desert Pistol", so name matching ignores case.
            Assert.Equal(new[] { "Desert Pistol" }, Pick(new IGANameSpecification("PISTOL")));
            // "Weapon" takes both Weapon.* types and leaves out Car.
            Assert.Equal(new[] { "Desert Pistol", "assault rifle" }, Pick(Chosen<PrimaryTypeFilter>("Weapon").GetSpecification()));
            Assert.Equal(3, Pick(Chosen<PrimaryTypeFilter>("All").GetSpecification()).Length);
            Assert.Equal(new[] { "assault rifle" }, Pick(Chosen<SecondaryTypeFilter>("Rifle").GetSpecification()));
            Assert.Equal(new[] { "Desert Pistol" }, Pick(Chosen<FilterByFilter>("Imported").GetSpecification()));
            Assert.Equal(new[] { "assault rifle", "Blue Car" }, Pick(Chosen<FilterByFilter>("Non Imported").GetSpecification()));

            // Default orders by TemplateID from highest to lowest: 7, 5, 3.
            _assets.Sort(Chosen<DefaultSorter>("Default").GetComparator().Compare);
            Assert.Equal(new[] { 7, 5, 3 }, _assets.Select(asset => asset.TemplateID));
            // "assault rifle" comes before "Blue Car", which an ordinal comparison (lowercase 'a'
            // after 'B') would not give, so the order ignores case.
            _assets.Sort(Chosen<DefaultSorter>("Alphabetic").GetComparator().Compare);
            Assert.Equal(new[] { "assault rifle", "Blue Car", "Desert Pistol" }, _assets.Select(asset => asset.Name));
        }
    }
}
