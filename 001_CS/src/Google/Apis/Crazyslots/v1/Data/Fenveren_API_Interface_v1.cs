using System;
using Google.Apis.Services;
using static Kraken.Core.UsefulThings;
using Newtonsoft.Json;
using Google.Apis.Crazyslots.v1.Data;
using Google.Apis;
using Google.Apis.Requests;
using Google.Apis.Discovery;

namespace Google.Apis.Crazyslots.v1.Data
{
	/// <summary>
	/// Request body for postround. Every value is nullable, so a field that was never set can be
	/// told apart from a real zero or false.
	/// </summary>
	[Preserve(AllMembers=true)]
	public class MessageTypesGameCsRoundMessage : Google.Apis.Requests.IDirectResponseSchema
	{

		/// <summary>The ETag of the item.</summary>
		public virtual String ETag { get; set; }

		/// <summary>
		/// Round duration in seconds.(JSON member name: <c>GameLengthSeconds</c>)
		/// </summary>
		[JsonProperty("GameLengthSeconds")]
		public virtual System.Nullable<double> GameLengthSeconds { get; set; }

		/// <summary>
		/// Amount staked in the round.(JSON member name: <c>Staked</c>)
		/// </summary>
		[JsonProperty("Staked")]
		public virtual System.Nullable<long> Staked { get; set; }

		/// <summary>
		/// Total points of the round.(JSON member name: <c>TotalPoints</c>)
		/// </summary>
		[JsonProperty("TotalPoints")]
		public virtual System.Nullable<long> TotalPoints { get; set; }

		/// <summary>
		/// Persistent device guid.(JSON member name: <c>UserGuid</c>)
		/// </summary>
		[JsonProperty("UserGuid")]
		public virtual string UserGuid { get; set; }

		/// <summary>
		/// Amount won in the round.(JSON member name: <c>Won</c>)
		/// </summary>
		[JsonProperty("Won")]
		public virtual System.Nullable<long> Won { get; set; }

	}

	/// <summary>
	/// Response of postround. Success is nullable, so a reply without it leaves null, which is
	/// neither true nor false.
	/// </summary>
	[Preserve(AllMembers=true)]
	public class MessageTypesStatusMsg : Google.Apis.Requests.IDirectResponseSchema
	{

		/// <summary>The ETag of the item.</summary>
		public virtual String ETag { get; set; }

		/// <summary>
		/// Indiciates if the request was succcessful(JSON member name: <c>Success</c>)
		/// </summary>
		[JsonProperty("Success")]
		public virtual System.Nullable<bool> Success { get; set; }

	}
}
