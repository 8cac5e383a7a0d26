using Newtonsoft.Json;

namespace LANMERIA
{
	/// <summary>
	/// EOS JSON Action
	/// </summary>
	internal class EOSJsonAction {
		/// <summary>
		/// Name of the contract to be called for the action
		/// </summary>
		[JsonProperty("account")]
		public string Account { get; set; }

		/// <summary>
		/// Name of the action to be called within the contract
		/// </summary>
		[JsonProperty("name")]
		public string Name { get; set; }

		/// <summary>
		/// Authorization of the action
		/// </summary>
		[JsonProperty("authorization")]
		public EOSAuthorization[] Authorization { get; set; }

		/// <summary>
		/// Data to be transfered along the action
		/// </summary>
		[JsonProperty("data")]
		public object Data { get; set; }
	}

	/// <summary>
	/// Authorization struct
	/// </summary>
	internal class EOSAuthorization {
		/// <summary>
		/// Player Account 
		/// </summary>
		[JsonProperty("actor")]
		public string Actor { get; set; }

		/// <summary>
		/// Level of permission
		/// </summary>
		[JsonProperty("permission")]
		public string Permission { get; set; }
	}
}
