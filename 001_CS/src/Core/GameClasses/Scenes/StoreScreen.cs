/*
 * Shows a store scene of coin packs, each tied to a platform in-app purchase product ID and priced
 * as a multiple of the player's current maximum stake. The constructor builds the static product
 * table and the fixed UI: back button, background, credit text and status text. Update polls the
 * purchase manager every frame to set the status text. Once data for all product IDs is available,
 * it creates one StoreElement per table entry and from then on schedules CheckConnectivity every
 * four seconds. A purchase tap opens a StorePopup and locks the list; OnPopupRemoved unlocks it
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Platform.IAP;
using Shared.GameClasses.Objects.Store;

namespace CS.Core.GameClasses.Scenes
{
	public sealed class StoreScreen : Scene
	{
		public struct StoreElementData
		{
			public StoreElementData(int value, string productId, string assetName)
			{
				Value = value;
				ProductId = productId;
				AssetName = assetName;
			}

			public int Value;
			public string ProductId;
			public string AssetName;
		}

		/// <summary>
		/// Static and rebuilt by each constructor, because the static ProductIds property projects
		/// it; it must be filled before ProductIds is read.
		/// </summary>
		private static List<StoreElementData> _StoreData;

		private readonly List<StoreElement> _Elements = new List<StoreElement>();
		private readonly TextPrinter _StoreStatus;
		public readonly Button BackBtn;
		private bool _ProductsLoaded;
		private TimedCallback _RefreshCallback;
		private TextPrinter _UserCredit;
		/// <summary>
		/// Builds a new list on each read, in table order, so callers get a snapshot of the IDs.
		/// </summary>
		public static List<string> ProductIds { get { return _StoreData.Select(data => data.ProductId).ToList(); } }
		private StorePopup _Popup;

		public StoreScreen()
			: base("StoreScreen")
		{
			// Coin values scale with the current maximum stake at construction time. Example: with
			// a max stake of 100, the first pack is Math.Round(100*7.0) = 700 and the third is
			// about 100*23*1.1 = 2530.
			_StoreData = new List<StoreElementData>()
			{
				new StoreElementData((int)Math.Round(Game.GameModel.GetCurrentMaxStake()*7.0), "uk.co.fenveren.kraken.crazyslots.cp2","Graphics/GameWide/Coins/Coin_Copper1.png"),
				new StoreElementData((int)Math.Round(Game.GameModel.GetCurrentMaxStake()*14.0), "uk.co.fenveren.kraken.crazyslots.cp3","Graphics/GameWide/Coins/Coin_Copper2.png"),
				new StoreElementData((int)Math.Round(Game.GameModel.GetCurrentMaxStake()*23*1.1f), "uk.co.fenveren.kraken.crazyslots.cp4","Graphics/GameWide/Coins/Coin_Silver1.png"),
				new StoreElementData((int)Math.Round(Game.GameModel.GetCurrentMaxStake()*37*1.2f), "uk.co.fenveren.kraken.crazyslots.cp8","Graphics/GameWide/Coins/Coin_Silver2.png"),
				new StoreElementData((int)Math.Round(Game.GameModel.GetCurrentMaxStake()*45*1.3f), "uk.co.fenveren.kraken.crazyslots.cp5","Graphics/GameWide/Coins/Coin_Gold2.png"),
				new StoreElementData((int)Math.Round(Game.GameModel.GetCurrentMaxStake()*70*1.4f), "uk.co.fenveren.kraken.crazyslots.cp9","Graphics/GameWide/Coins/Coin_Gold1.png"),
				new StoreElementData((int)Math.Round(Game.GameModel.GetCurrentMaxStake()*90*1.5f), "uk.co.fenveren.kraken.crazyslots.cp6","Graphics/GameWide/Coins/CoinSack.png"),
				new StoreElementData((int)Math.Round(Game.GameModel.GetCurrentMaxStake()*180*1.6f), "uk.co.fenveren.kraken.crazyslots.cp7","Graphics/GameWide/Coins/CoinSack.png"),
			};

			BackBtn = new Button(LayoutOrders.GetZValue("StoreBackBtn"), new Sprite("Graphics/List/Button_Back_ON.png"))
			{
				ParentAnchor = Anchor.GetAnchorByName("StoreBackBtnContainerTL"),
				Visible = true
			};
			AddObjectToScene(BackBtn);

			// Reuses the main scene's map background texture and scale, so the store shows the
			// same backdrop as the map.
			Sprite spr = new Sprite()
					{
						Texture = Game.MainSceneInstance.MapBackground.Texture,
						Z = LayoutOrders.GetZValue("MapBackground"),

						ParentAnchor = Anchor.GetAnchorByName("StoreScreenRoot"),
						ScaleX = Game.MainSceneInstance.MapBackground.ScaleX,
						ScaleY = Game.MainSceneInstance.MapBackground.ScaleY
					};
			spr.Visible = true;
			spr.YOffset = -180;
			AddObjectToScene(spr);

			// User credit
			_UserCredit = new TextPrinter(LayoutOrders.GetZValue("StoreElementText"), "Graphics/Fonts/OutlinedFont")
			{
				HorizontalAlign = Sprite.HorizontalAlignment.LEFT,
				VerticalAlign = Sprite.VerticalAlignment.CENTER,
				TextContainer = Container.GetContainerByName("StoreCreditContainer"),
				HorizontalSpacing = -4
			};
			_UserCredit.Visible = true;
			AddObjectToScene(_UserCredit);

			// Status text
			_StoreStatus = new TextPrinter(LayoutOrders.GetZValue("StoreStatusTxt"), "Graphics/Fonts/OutlinedFont")
			{
				HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
				VerticalAlign = Sprite.VerticalAlignment.CENTER,
				ParentAnchor = Anchor.GetAnchorByName("StoreScreenContainerC"),
				Scale = 1.0f,
				Visible = true,
				Text = LanguageManager.GetString("PurchaseLoading")
			};
			AddObjectToScene(_StoreStatus);

			Visible = true;
		}

		public void OnPurchaseRelease(Button btn)
		{
			AudioManager.PlayAudio("Button-Other");
			if (Game.GsStore.IsExiting()) return;

			// Matches by button reference, so only a button belonging to a created element opens a
			// popup.
			StoreElement chosen = _Elements.FirstOrDefault(s => s.PurchaseBtn == btn);
			if (chosen != null)
			{
				// If no table entry has this product ID, FirstOrDefault yields a default struct
				// with Value 0 and null strings.
				StoreElementData data = _StoreData.FirstOrDefault(s => s.ProductId == chosen.Product.ID);
				_Popup = new StorePopup(data, chosen.Product, this);
				foreach (StoreElement el in _Elements) 
					el.Disable();

				// All elements and the back button stay disabled until OnPopupRemoved runs.
				EnableButtons(false);
				BackBtn.Visible = false;
			}
		}


		/// <summary>
		/// Timer target that enables or disables every element. Elements are enabled only while
		/// product data for all IDs is available and no popup is open.
		/// </summary>
		private void CheckConnectivity()
		{
			// Cleared first so that Update sees no pending callback and schedules the next check
			// four seconds later; this makes the check repeat.
			_RefreshCallback = null;
			// The timer can fire after the scene is torn down; the early return avoids touching
			// disposed objects.
			if (IsDisposed())
			{
				return;
			}
			bool status = PurchaseManager.IsProductDataAvaliable(ProductIds) && _Popup == null;
			
			//Do stuff based on the status
			foreach (StoreElement el in _Elements)
			{
				if (status)
					el.Enable();
				else
					el.Disable();
			}

			if (!status)
			{
				EnableButtons(false);
				// The back button is restored only when no popup is open, so the user can still
				// leave a store that has lost its product data.
				if (BackBtn != null)
					if (_Popup == null)
					{
						BackBtn.InputEnabled = true;
						BackBtn.Visible = true;
					}
			}
		}
	

		public override void Dispose()
		{
			base.Dispose();
			// Cancels the pending check so CheckConnectivity does not run on a disposed scene.
			if (_RefreshCallback != null)
			{
				_RefreshCallback.CancelTimer();
				_RefreshCallback.Dispose();
			}

			PurchaseManager.Disconnect();

			_Elements.Clear();
			_UserCredit = null;
		}

		/// <summary>
		/// Called when the popup closes. It re-enables everything, then CheckConnectivity
		/// immediately disables the elements again if product data has gone.
		/// </summary>
		public void OnPopupRemoved()
		{
			_Popup = null;

			foreach (StoreElement el in _Elements)
				el.Enable();
			BackBtn.InputEnabled = true;
			BackBtn.Visible = true;

			CheckConnectivity();
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			PurchaseManager.StoreState state = PurchaseManager.GetCurrentStoreState();

			switch (state)
			{
				case PurchaseManager.StoreState.LOADING:
					// The loading text is shown only before any element exists, so it does not
					// cover a list that is already built.
					if (_Elements.Count == 0)
					{
						_StoreStatus.Text = LanguageManager.GetString("PurchaseLoading");
					}
					break;
				case PurchaseManager.StoreState.FAILED:
					_StoreStatus.Text = LanguageManager.GetString("PurchaseUnavailable");
					// Lets the user leave even though the products could not be loaded.
					BackBtn.InputEnabled = true;
					break;
				case PurchaseManager.StoreState.PURCHASING:
					_StoreStatus.Text = LanguageManager.GetString("PurchasePurchasing");
					_StoreStatus.Text = "";
					break;
				case PurchaseManager.StoreState.NORMAL:
					_StoreStatus.Text = "";
					break;
				case PurchaseManager.StoreState.UNAVAILABLE:
					_StoreStatus.Text = LanguageManager.GetString("PurchaseFailed");
					_StoreStatus.Text = "";
					break;
				case PurchaseManager.StoreState.UNKNOWN:
					break;
			}

			//Wait until the product details are avaliable
			if (!_ProductsLoaded)
			{
				if (PurchaseManager.IsProductDataAvaliable(ProductIds))
				{
					_ProductsLoaded = true;

					List<PurchaseManager.Product> products = PurchaseManager.GetProducts();

					//Create the products if they don't exist
					if (_Elements.Count != products.Count)
					{
						// Iterates the table rather than the returned products, so the on-screen
						// order follows the table. Each element uses the anchor with its table
						// index, so a missing product leaves its anchor slot empty instead of
						// shifting later packs.
						for (int i = 0; i < _StoreData.Count; i++)
						{
							string productId = _StoreData[i].ProductId;
							PurchaseManager.Product product = products.FirstOrDefault(a => a.ID.Equals(productId));

							if (product != null)
							{
								// Can find the product

								StoreElement el = new StoreElement(Anchor.GetAnchorByName(string.Format("StoreElement{0}Anchor", i)), _StoreData[i].Value, product
									, _StoreData[i].AssetName, "");
								el.PurchaseBtn.OnRelease += OnPurchaseRelease;
								_Elements.Add(el);

								AddObjectToScene(el);
							}
						}
					}
				}
			}
			else if(_RefreshCallback == null)
			{
				_RefreshCallback = new TimedCallback(TimeSpan.FromSeconds(4), CheckConnectivity);
			}
			
			//UI
			if (_UserCredit != null)
			{
				// Refreshed every frame from the cash box's shown credit, so the display follows
				// any change in credit while the store is open.
				_UserCredit.Text = Game.MainSceneInstance.CashBox.GetShownCredit().ToString();
			}

			
		}
	}
}
