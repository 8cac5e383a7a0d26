/*
 * Rebuilds a Unity AudioClip from a stored JSON record. The raw bytes come from the asset
 * database, the compressed sample list is unpacked into floats, and the clip is built only when
 * the header numbers fit the decoded samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;
using FenveNix.NFTCommon.Utils;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FenveNix.NFTLoader.Importers
{
    public class AudioClipDataImporter : DataImporter<AudioClip>
    {
        private readonly IAssetDatabaseHandler _assetDatabaseContext;

        public AudioClipDataImporter(IAssetDatabaseHandler assetDatabaseContext)
        {
            _assetDatabaseContext = assetDatabaseContext;
        }
        public override string TypeName()
        {
            return "AudioClip";
        }

        public override string EngineType()
        {
            return "Unity";
        }

        public override async UniTask<AudioClip> ImportDataAsync(AssetObject assetObject, string externalAssetName, CancellationToken cancellationToken = default)
        {
            var data = await _assetDatabaseContext.RetrieveAsync(assetObject.Asset.Id, externalAssetName, cancellationToken);

            if (data == null || !data.Any())
                return null;

            var wholeObject = JsonConvert.DeserializeObject<JObject>(Encoding.UTF8.GetString(data));

            // The explicit JToken cast gives the audioData bytes, which
            // CompressionUtils.UnzipString turns into JSON text holding one byte array per sample.
            var dataBytesListBytes = JsonConvert.DeserializeObject<List<byte[]>>(CompressionUtils.UnzipString((byte[])wholeObject["audioData"]));
            var samples = (int)wholeObject["samples"];
            var channels = (int)wholeObject["channels"];
            var frequency = (int)wholeObject["frequency"];
            var futureBytes = new List<float>();

            foreach (var bytes in dataBytesListBytes)
            {
                // Only the first four bytes of each entry are read, in the machine's byte order,
                // and an entry shorter than four bytes throws.
                futureBytes.Add(BitConverter.ToSingle(bytes, 0));
            }

            // The product is widened to long so large headers can't overflow int; for example
            // 44100 samples in 2 channels need at least 88200 floats, and any count at or below
            // zero returns null.
            if (samples <= 0 || channels <= 0 || frequency <= 0 || (long)samples * channels > futureBytes.Count)
                return null;

            var clip = AudioClip.Create(assetObject.Asset.Id + "-" + externalAssetName, samples, channels, frequency, false);
            clip.SetData(futureBytes.ToArray(), 0);

            return clip;
        }
    }
}
