using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using LANMERIA.Communication;
using UnityEngine;
using Template = FenveNix.NFTCommon.DTOs.Template;

namespace LANMERIA.Data
{
    /// <summary>
    /// One in-game asset as the wallets and lists see it: its template id, name, type, the CIDs of
    /// its file and image, and its custom data (stats).
    /// </summary>
    public class IGAData
    {
        public int TemplateID { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The asset type, e.g. "Weapon.Pistol": primary type, then secondary type.
        /// </summary>
        public string Type { get; set; }

        public string FileCID { get; set; }
        public string ImageCID { get; set; }
        public Dictionary<string, object> CustomData { get; set; } = new Dictionary<string, object>();
        public bool IsImported { get; private set; }

        /// <summary>
        /// The part of Type before the first dot; the default when it names no known type.
        /// </summary>
        public IGATypes IGAType => Enum.TryParse(Type?.Split('.')[0], out IGATypes type) ? type : default;

        /// <summary>
        /// The part of Type after the last dot; All when it names no known secondary type.
        /// </summary>
        public IGASecondaryType SecondaryType => Enum.TryParse(Type?.Split('.')[^1], out IGASecondaryType type) ? type : IGASecondaryType.All;

        /// <summary>
        /// Valid when it names a template and a file to load.
        /// </summary>
        public bool IsValid() => TemplateID > 0 && !string.IsNullOrEmpty(FileCID);

        public void SetImported(bool imported) => IsImported = imported;

        public UniTask<Texture2D> GetImage() => IGARequester.GetIGAImageAsync(this);

        /// <summary>
        /// Reads a custom data value as T (numbers convert between types); false when the key is
        /// missing or the value doesn't convert.
        /// </summary>
        public bool TryGetDataProperty<T>(string key, out T value)
        {
            value = default;
            if (key == null || CustomData == null || !CustomData.TryGetValue(key, out var data) || data == null)
            {
                return false;
            }

            try
            {
                value = data is T typed ? typed : (T)Convert.ChangeType(data, typeof(T));
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return false;
            }
        }
    }

    public static class TemplateExtensions
    {
        /// <summary>
        /// The template's id and immutable data (name, type, CIDs, custom data) as an IGAData.
        /// </summary>
        public static IGAData Convert(this Template template)
        {
            var data = template.ImmutableData;
            return new IGAData
            {
                TemplateID = template.TemplateId,
                Name = data?.Name,
                Type = data?.AssetType,
                FileCID = data?.FileCID,
                ImageCID = data?.ImageCID,
                CustomData = data?.CustomData ?? new Dictionary<string, object>()
            };
        }
    }
}
