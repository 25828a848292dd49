/*
 * Creates one visible pterodactyl attached to the node's anchor and disposes it with the
 * controller. Init and Update do nothing, so the pterodactyl runs on its own.
 */
using System;
using CS.Core.GameClasses.Objects.Areas;
using Kraken.Core;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;

namespace CS.Core.GameClasses.Objects.WorldMap
{
	internal class CavemanNodeController : AmbientController
	{
		private readonly WorldPterodactyl _Pterodactyl;

		public CavemanNodeController(Rect bounds, Anchor parentAnchor)
		{
			ParentAnchor = parentAnchor;
			_Pterodactyl = new WorldPterodactyl(ParentAnchor, bounds) { Visible = true };
		}

		public override void Init()
		{
			
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		public override void Dispose()
		{
			base.Dispose();
			_Pterodactyl.Dispose();
		}
	}
}
