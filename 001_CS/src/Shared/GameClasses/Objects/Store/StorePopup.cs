/*
 * Shows a modal purchase popup for one store product: it slides in from above, and only when the
 * slide ends does it ask PurchaseManager to buy the product. While waiting, it shows a purchasing
 * message and a fruit icon that Update bounces each frame. The IAP success and failure events
 * hooked in the constructor swap the message and schedule Dismiss two seconds later, and success
 * also credits the amount and logs the purchase. Dispose puts the named anchor back, unhooks both
 * events and then tells the parent StoreScreen.
 */
using System;
using System.Linq;
using CS.Core;
using CS.Core.GameClasses.Scenes;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using Kraken.Core.Platform.IAP;
using Kraken.Core.Social;
using OpenTK;
using Map = CS.Core.GameClasses.Objects.Map;

namespace Shared.GameClasses.Objects.Store
{
	public sealed partial class StorePopup : GameObject, IInputListener
	{
		private readonly StoreElement _Element;
		private readonly PurchaseManager.Product _Product;
		/// <summary>
		/// Y offsets are capped at FRUIT_Y, so a negative velocity lifts the icon and DECEL_RATE
		/// pulls it back down like gravity.
		/// </summary>
		private const float FRUIT_Y = 862;
		private const float JUMP_VELOCITY = -600;
		private readonly StoreScreen.StoreElementData _StoreData;
		private const float Y_SCALE_SPEED = 8;
		private const float X_SCALE_SPEED = 4;
		private const float DECEL_RATE = 4000f;
		private readonly Sprite _Background;
		readonly Vector2 _AnchorDefaultOffset;
		readonly StoreScreen _ParentScene;

		public StorePopup(StoreScreen.StoreElementData data, PurchaseManager.Product product, StoreScreen parent)
		{
			_ParentScene = parent;
			ParentAnchor = Anchor.GetAnchorByName("StorePopupAnchor");
			_Product = product;
			_StoreData = data;

			_Background = new Sprite(LayoutOrders.GetZValue("StorePopup"), TextureManager.GetTexture("Graphics/StoreScreen/Purchase_Popup_BG.png"))
				{ ParentAnchor = ParentAnchor, Visible = true };

			AddSprite(_Background);

			EventsService.HookEvent(Defined.IAP.PurchaseSucceeded, PurchaseSuccess);
			EventsService.HookEvent(Defined.IAP.PurchaseFailed, PurchaseFailed);

			TouchPriority = LayoutOrders.GetZValue("StorePopup");
			InputEnabled = true;
			Visible = true;

			_PurchasingText = new TextPrinter(LayoutOrders.GetZValue("StoreElementBannerTextPopup"), "Graphics/Fonts/OutlinedFont")
				{
					TextContainer = Container.GetContainerByName("StorePopupPurchasingContainer"),
					Text = "",
					Visible = false,
					HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
					VerticalAlign = Sprite.VerticalAlignment.CENTER,
				};

			AddSprite(_PurchasingText);


			_PurchasingIcon = new Sprite(LayoutOrders.GetZValue("StoreElementBannerTextPopup"), TextureManager.GetTexture(Map.Map.GetFruitAssetPrefix(Game.MapType) + Map.Map.GetFruitAssetName(Game.FruitType) + ".png"))
				{
					ParentAnchor = ParentAnchor,
					Visible = false,
					HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
					VerticalAlign = Sprite.VerticalAlignment.BOTTOM,
					Offset = new Vector2(357f, FRUIT_Y)
				};

			AddSprite(_PurchasingIcon);

			_PurchasingText.Visible = true;
			_PurchasingText.Text = LanguageManager.GetString("PurchasePurchasing");
			_PurchasingIcon.Visible = true;

			_IsBouncing = false;

			_PurchasingIcon.YOffset = FRUIT_Y;
			_CurrentVelocity = JUMP_VELOCITY;

			// Taken before the anchor is moved to its start position, so Dispose can restore the
			// resting offset.
			_AnchorDefaultOffset = ParentAnchor.Offset;

			_Element = new StoreElement(Anchor.GetAnchorByName("StorePopupElementAnchor"), data.Value, product, data.AssetName, "Popup") { Visible = true };

			// The target is the resting offset plus half of RootScreenOffset, read before the next
			// statement moves the anchor. The start lies above by the background's height.
			AnimationController.AddTranslatableOffsetAction(ParentAnchor,
			new OpenTK.Vector2(ParentAnchor.XOffset, -ParentAnchor.YOffset - _Background.Height),
				ParentAnchor.Offset + Game.RootScreenOffset / 2f,
				durationInSecs: 0.35f, xAnimType: TAction.AnimType.LINEAR, yAnimType: TAction.AnimType.LINEAR, delegateFunction: () => PurchaseManager.PurchaseProduct(_Product));

			ParentAnchor.Offset = new Vector2(ParentAnchor.XOffset, -ParentAnchor.YOffset - _Background.Height);
		}

		private float _CurrentVelocity;
		private bool _IsBouncing;
		private readonly TextPrinter _PurchasingText;
		private readonly Sprite _PurchasingIcon;

		/// <summary>
		/// Starting at -600 with 4000 per second squared pulling back, the icon peaks after 0.15 s,
		/// about 45 units above FRUIT_Y. At 60 fps the squash cuts ScaleY by about 0.13 a frame, so
		/// it reaches 0.5 in about four frames before the icon relaunches.
		/// </summary>
		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			if (_PurchasingIcon.Visible)
			{
				float yOffset = _PurchasingIcon.YOffset;

				// _IsBouncing keeps the squash running once the icon already rests on FRUIT_Y. The
				// else below pairs with the ScaleY test.
				if (yOffset + _CurrentVelocity * (float)timeSinceLastUpdate.TotalSeconds >= FRUIT_Y ||
				    _IsBouncing)
					if (_CurrentVelocity > 0)
						if (_PurchasingIcon.ScaleY > 0.5f)
						{
							_PurchasingIcon.ScaleY -= (float)timeSinceLastUpdate.TotalSeconds * Y_SCALE_SPEED;
							_PurchasingIcon.ScaleX += (float)timeSinceLastUpdate.TotalSeconds * X_SCALE_SPEED;
							_PurchasingIcon.YOffset = FRUIT_Y;
							_IsBouncing = true;
							return;
						}
						else
						{
							_CurrentVelocity = JUMP_VELOCITY;
							_PurchasingIcon.YOffset = FRUIT_Y;
							return;
						}

				// Reached right after a relaunch, when velocity is negative again: the icon stays
				// on FRUIT_Y while ScaleY recovers to 1 and ScaleX shrinks, and only then does it
				// rise.
				if (_PurchasingIcon.ScaleY < 1)
				{
					_PurchasingIcon.ScaleY += (float)timeSinceLastUpdate.TotalSeconds * Y_SCALE_SPEED;
					_PurchasingIcon.ScaleY = Math.Min(_PurchasingIcon.ScaleY, 1f);

					_PurchasingIcon.ScaleX -= (float)timeSinceLastUpdate.TotalSeconds * X_SCALE_SPEED;
					_PurchasingIcon.YOffset = FRUIT_Y;
					_IsBouncing = false;
				}
				else
				{
					_CurrentVelocity += (float)(DECEL_RATE * timeSinceLastUpdate.TotalSeconds);

					_PurchasingIcon.YOffset = Math.Min(yOffset + _CurrentVelocity * (float)timeSinceLastUpdate.TotalSeconds, FRUIT_Y);
				}
			}
		}

		public void PurchaseSuccess(object data)
		{
			// Credits _StoreData.Value as a bank win between StartGame and EndGame.
			PalGateway.ActivePal.StartGame();
			PalGateway.ActivePal.NormalBankWin(_StoreData.Value, true);
			PalGateway.ActivePal.EndGame();

			AudioManager.PlayAudio("OnGambleCollect");

			// Count the number of purchases the player has done.
			int prevPurchasesCount = (int?)DataManager.GetGameValue("PrevPurchasesCount") + 1 ?? 1;
			DataManager.SetGameValue("PrevPurchasesCount", prevPurchasesCount);

			// Log purchase to facebook.
			FacebookLogger.LogPurchase(_Product, prevPurchasesCount);

			// Log Bought to analytics.
			var anExtraMetadataToLog = new System.Collections.Generic.List<System.Tuple<string, string>>
					{
						new System.Tuple<string, string>("Bought", _StoreData.Value.ToString()),
						new System.Tuple<string, string>("PurchaseCount", prevPurchasesCount.ToString()),
						// Extra metadata to log with purchase
						new System.Tuple<string, string>("Games", Game.Tracker.GetGamesCount().ToString()),
						new System.Tuple<string, string>("MinPlayed", Game.Tracker.GetMinPlayed().ToString()),
						new System.Tuple<string, string>("Level", Game.MainSceneInstance.XpBar.GetCurrentLevel().ToString()),
					};

			AnalyticsManager.LogEvent("Purchase", anExtraMetadataToLog);

			// The same pairs become a dictionary; their keys are distinct, so ToDictionary meets
			// no duplicate.
			FacebookLogger.LogEvent("Purchase",
				anExtraMetadataToLog.ToDictionary(a => a.Item1, a => a.Item2));

			_PurchasingText.Text = LanguageManager.GetString("PurchaseSuccess");

			// Dismiss after displaying success message.
			new TimedCallback(TimeSpan.FromSeconds(2f), Dismiss);
		}

		public void PurchaseFailed(object data)
		{
			_PurchasingText.Text = LanguageManager.GetString("PurchaseFailed");

			// Dismiss after displaying failure message.
			new TimedCallback(TimeSpan.FromSeconds(2f), Dismiss);
		}



		/// <summary>
		/// Every press is claimed and consumed and PerformHitTest matches everywhere, so the popup
		/// answers all touches itself.
		/// </summary>
		public bool OnMousePress(int id, OpenTK.Vector2 position, out bool shouldConsume)
		{
			shouldConsume = true;
			return true;
		}

		public void CancelPress()
		{
		}

		public bool OnMouseMove(int id, OpenTK.Vector2 position)
		{
			return true;
		}

		public void OnMouseRelease(int id, OpenTK.Vector2 position)
		{
		}

		public bool PerformHitTest(OpenTK.Vector2 position)
		{
			return true;
		}

		public bool InputEnabled { get; set; }
		public int TouchPriority { get; set; }


		/// <summary>
		/// Unhooking stops PurchaseSuccess and PurchaseFailed from being routed to this popup after
		/// disposal, and OnPopupRemoved runs last.
		/// </summary>
		public override void Dispose()
		{
			ParentAnchor.Offset = _AnchorDefaultOffset;

			base.Dispose();

			_Element?.Dispose();

			EventsService.UnHookEvent(Defined.IAP.PurchaseSucceeded, PurchaseSuccess);
			EventsService.UnHookEvent(Defined.IAP.PurchaseFailed, PurchaseFailed);

			_ParentScene.OnPopupRemoved();
		}



	}
}
