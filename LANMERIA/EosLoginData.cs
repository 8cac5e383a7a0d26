using Newtonsoft.Json;

namespace LANMERIA
{
	/// <summary>
	/// EOS Login Data
	/// </summary>
	internal class EOSLoginData 
		{
			/// <summary>
			/// Scope of the Login ie permission required
			/// </summary>
			[JsonProperty("scope")]
			public string Scope { get; set; }

			/// <summary>
			/// Actor account required for login
			/// </summary>
			[JsonProperty("permission")]
			public EOSAuthorization Permission { get; set; }
		}
}
