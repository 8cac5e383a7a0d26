/*
 * Converts a Unity audio clip into a JSON object holding its sample count, channel count and
 * frequency, plus its raw samples. The samples go in as a JSON list of per-sample byte arrays,
 * passed through CompressionUtils.ZipString.
 */
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenveNix.NFTFactory.Exporters
{
	public class AudioClipDataExporter : DataExporter<AudioClip>
	{
		public override string TypeName()
		{
			return "AudioClip";
		}

		public override string EngineType()
		{
			return "Unity";
		}

		public override object ExportData(AssetObject assetObject, AudioClip externalAsset)
		{
			// Unity interleaves channels, so a 44100-sample stereo clip needs 88200 floats.
			var samples = new float[externalAsset.samples * externalAsset.channels];
			var base64Values = new List<byte[]>();
			// If GetData fails, audioData still holds the zipped form of an empty list.
			if (externalAsset.GetData(samples, 0))
			{
				foreach (float s in samples)
				{
					base64Values.Add(BitConverter.GetBytes(s));
				}
			}

			var jResult = new JObject();
			jResult.Add("samples", externalAsset.samples);
			jResult.Add("channels", externalAsset.channels);
			jResult.Add("frequency", externalAsset.frequency);
			// Newtonsoft writes each four-byte array as a base64 string.
			jResult.Add("audioData", CompressionUtils.ZipString(JsonConvert.SerializeObject(base64Values)));
			return jResult;
		}
    }
}
