using System;
using static Kraken.Core.UsefulThings;

namespace Google.Apis.Crazyslots.v1
{
	/// <summary>A base abstract class for Crazyslots requests.</summary>
	[Preserve(AllMembers=true)]
	public abstract class CrazyslotsBaseServiceRequest<TResponse> : Google.Apis.Requests.ClientServiceRequest<TResponse>
	{
		/// <summary>Constructs a new CrazyslotsBaseServiceRequest instance.</summary>
		protected CrazyslotsBaseServiceRequest(Google.Apis.Services.IClientService service)
				: base(service)
		{
		}

		/// <summary>Initializes Crazyslots parameter list.</summary>
		protected override void InitParameters()
		{
			base.InitParameters();
		}
	}
}
