/*
 * Turns a Unity material into JSON holding its shader name and a property object. That object
 * keeps only non-default values, plus the render queue and the enabled keywords. Each texture
 * found is also handed to the asset object through AddToData, under the name the JSON refers to.
 */
using FenveNix.NFTCommon;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace FenveNix.NFTFactory.Exporters
{
	public class MaterialDataExporter : DataExporter<Material>
	{
		public override string TypeName()
		{
			return "Material";
		}

		public override string EngineType()
		{
			return "Unity";
		}

		public override object ExportData(AssetObject assetObject, Material externalAsset)
		{
			// Unity's built-in default material yields null instead of JSON.
			if (externalAsset.name.Equals("Default-Material"))
			{
				return null;
			}

			var jResult = new JObject();
			jResult.Add("ShaderName", externalAsset.shader.name);

			var jMaterial = new JObject();
			for (int i = 0; i < externalAsset.shader.GetPropertyCount(); i++)
			{
				var type = externalAsset.shader.GetPropertyType(i);
				var name = externalAsset.shader.GetPropertyName(i);
				// Skips shader properties that this material doesn't carry.
				if (!externalAsset.HasProperty(name))
				{
					continue;
				}

				float val;
				switch (type)
				{
					case ShaderPropertyType.Color:
						// A color equal to default(Color), which is transparent black, is left
						// out; any other color becomes a hex RGBA string.
						if (externalAsset.GetColor(name) != default(Color))
						{
							jMaterial.Add(name, ColorUtility.ToHtmlStringRGBA(externalAsset.GetColor(name)));
						}
						break;
					case ShaderPropertyType.Float:
					case ShaderPropertyType.Range:
						val = externalAsset.GetFloat(name);
						// A float that matches the shader's default is omitted, and continue moves
						// on to the next property.
						if (val.Equals(externalAsset.shader.GetPropertyDefaultFloatValue(i)))
						{
							continue;
						}
						jMaterial.Add(name, val);
						break;
					case ShaderPropertyType.Texture:
						var texture = externalAsset.GetTexture(name);
						if (!texture)
						{
							continue;
						}

						// An unnamed texture gets a fresh GUID, so the property still has a key to
						// point at.
						string textureName = string.IsNullOrEmpty(texture.name) ? Guid.NewGuid().ToString() : texture.name;
						assetObject.AddToData(texture, textureName);
						jMaterial.Add(name, textureName);
						Debug.Log("Added texture '" + textureName +"' for property: '" + name + "' on '" + externalAsset.name + "'");
						break;
					default:
						continue;
				}
			}

			var jArray = new JArray();
			foreach (var keyword in externalAsset.shaderKeywords)
			{
				jArray.Add(keyword);
			}

			// The render queue is read from the shader, not from the material.
			jMaterial.Add("RenderQueue", externalAsset.shader.renderQueue);
			jMaterial.Add("EnabledKeywords", jArray);

			jResult.Add("MaterialProperties", jMaterial);
			return jResult;
		}
    }
}
