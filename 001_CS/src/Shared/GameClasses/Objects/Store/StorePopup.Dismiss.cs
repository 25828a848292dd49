using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using OpenTK;

namespace Shared.GameClasses.Objects.Store
{
	public sealed partial class StorePopup
	{
		/// <summary>
		/// Slides the popup back up off the screen, the way it came in, and disposes it at the end,
		/// which hands the store screen back its buttons.
		/// </summary>
		public void Dismiss()
		{
			if (IsDisposed()) return;
			AnimationController.AddTranslatableOffsetAction(ParentAnchor, ParentAnchor.Offset,
				new Vector2(ParentAnchor.XOffset, -_AnchorDefaultOffset.Y - _Background.Height),
				0.35f, TAction.AnimType.LINEAR, TAction.AnimType.LINEAR, Dispose);
		}
	}
}
