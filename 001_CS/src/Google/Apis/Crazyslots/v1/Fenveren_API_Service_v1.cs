using System;
using System.Collections.Generic;
using Google.Apis.Services;
using static Kraken.Core.UsefulThings;
using Newtonsoft.Json;

namespace Google.Apis.Crazyslots.v1
{

	/// <summary>The "crazyslots" namespace.</summary>
	[Preserve(AllMembers=true)]
	public class CrazyslotsResource
	{
		/// <summary>The resource identifier</summary>
		private const String RESOURCE = "crazyslots";

		/// <summary>
		/// Every request built by this resource is sent through this service, which supplies the
		/// base URI and the HTTP client.
		/// </summary>
		private readonly Google.Apis.Services.IClientService _Service;
		public CrazyslotsResource(Google.Apis.Services.IClientService service)
		{
			this._Service=service;
		}

		/// <summary>
		/// Inserts a game round (game_round).
		/// </summary>
		/// <param name="body">The body of the request</param>
		public virtual PostroundRequest Postround(Google.Apis.Crazyslots.v1.Data.MessageTypesGameCsRoundMessage body)
		{
			// Each call builds a new request. Nothing is sent until the caller executes it.
			return new PostroundRequest(_Service, body);
		}

		/// <summary>
		/// Inserts a game round (game_round).
		/// </summary>
		[Preserve(AllMembers=true)]
		public class PostroundRequest : CrazyslotsBaseServiceRequest<Google.Apis.Crazyslots.v1.Data.MessageTypesStatusMsg>
		{

			/// <summary>Constructs a new Postround request.</summary>
			public PostroundRequest(Google.Apis.Services.IClientService service, Google.Apis.Crazyslots.v1.Data.MessageTypesGameCsRoundMessage body)
					: base(service)
			{
				Body = body;
				// The body is assigned before parameters are initialised. The body is sent as JSON
				// and the reply is read as MessageTypesStatusMsg.
				InitParameters();
			}



			/// <summary>Gets/Sets the request body.</summary>
			private Google.Apis.Crazyslots.v1.Data.MessageTypesGameCsRoundMessage Body { get; set; }

			/// <summary>Returns the body of the request.</summary>
			protected override object GetBody() { return Body; }

			/// <summary>Gets the method name.</summary>
			public override string MethodName { get { return "postround"; } }

			/// <summary>Gets the HTTP method.</summary>
			public override string HttpMethod { get { return "POST"; } }

			/// <summary>Gets the REST path.</summary>
			public override string RestPath { get { return "postround"; } }

			/// <summary>Initializes Postround parameters.</summary>
			protected override void InitParameters()
			{
				// Postround has no query or path parameters of its own. Keep the base call so the
				// shared ones are still registered.
				base.InitParameters();
			}
		}

	}

	/// <summary>Service to talk to the Crazy Slots Stats.</summary>
	[Preserve(AllMembers=true)]
	public class CrazyslotsService : Google.Apis.Services.BaseClientService
	{

		/// <summary>The scopes of access.</summary>
		public class Scope
		{
			/// <summary>
			/// Opt out from seeing your email access token, but still able to view
			///your name.
			/// </summary>
			public static string UserinfoEmail = "https://www.googleapis.com/auth/userinfo.email";

		}

		/// <summary>Gets the current API version.</summary>
		public const string Version = "v1";

		/// <summary>Gets the service name.</summary>
		public override string Name { get { return "crazyslots"; } }

		/// <summary>Gets a list of supported features.</summary>
		public override IList<string> Features { get { return new string[] {  }; } }

		/// <summary>Gets the service base URI.</summary>
		public override string BaseUri { get { return (BaseUriOverride ?? "https://stats-service.example/") + "_ah/api/" + Name + "/" + Version + "/"; } }

		/// <summary>Gets the service base path.</summary>
		public override string BasePath { get { return Name + "/" + Version + "/"; } }

		/// <summary>Gets the used discovery version.</summary>
		public new static Google.Apis.Discovery.DiscoveryVersion DiscoveryVersionUsed;

		/// <summary>The resource for the "crazyslots" methods.</summary>
		[PreserveAttribute(AllMembers=true)]
		public virtual CrazyslotsResource Crazyslots { get; private set; }

		/// <summary>Constructs a new service.</summary>
		public CrazyslotsService() : this(new Google.Apis.Services.BaseClientService.Initializer()) {}

		/// <summary>Constructs a new service.</summary>
		public CrazyslotsService(Google.Apis.Services.BaseClientService.Initializer initializer)
				: base(initializer)
		{
			// This runs after base(initializer), so the resource gets a configured service.
			// Requests go to BaseUri plus "postround": the host, then
			// _ah/api/crazyslots/v1/postround.
			Crazyslots = new CrazyslotsResource(this);
		}
	}
}
