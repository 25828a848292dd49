/*
 * Builds one store tile for an in-app product against a given anchor: a button background, the
 * credit amount, a banner, the item image and a price line. Callers read Product and PurchaseBtn
 * to act on taps, and Enable or Disable tint the whole tile and switch the button's input on or
 * off.
 */
using System;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Kraken.Core.Platform.IAP;

namespace Shared.GameClasses.Objects.Store
{
	public sealed class StoreElement : GameObject
	{
		public readonly PurchaseManager.Product Product;
		public int Credit;
		public Button PurchaseBtn;
		readonly Container _PriceContainer;

		/// <summary>
		/// zSuffix is appended to every layout key, so a second copy of a tile, such as the one
		/// StorePopup builds with "Popup", gets its own z layers.
		/// </summary>
		public StoreElement(Anchor anchor, int credit, PurchaseManager.Product product, string itemAsset, string zSuffix = "")
		{
			Product = product;

			ParentAnchor = anchor;
			Credit = credit;

			_PriceContainer = new Container(product.ID + "-Container-" + anchor.Name, anchor, 278, 81, 80, 260, Container.HAlignment.LEFT, Container.VAlignment.TOP);

			// One specific product ID gets the plus background image, and every other product gets
			// the regular one.
			var fileName = product.ID == "uk.co.fenveren.kraken.crazyslots.cp3" ? "Graphics/StoreScreen/plus.png" : "Graphics/StoreScreen/Regular.png";

			PurchaseBtn = new Button(LayoutOrders.GetZValue("StoreElementBg" + zSuffix), new Sprite(fileName), null, null, null, null, null, null)
				{
					ParentAnchor = anchor,
					Visible = true
				};

			// The credit is shown with group separators and no decimals, so 10000 reads as 10,000
			// under a culture that groups with commas.
			AddSprite(new TextPrinter(LayoutOrders.GetZValue("StoreElementText" + zSuffix), "Graphics/Fonts/OutlinedFont")
				{
					ParentAnchor = anchor,
					HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
					Offset = new OpenTK.Vector2(215, 63),
					Text = string.Format("{0:n0}", Credit),
					Scale = 0.77f,
					Visible = true
				});

			AddSprite(new Sprite(LayoutOrders.GetZValue("StoreElementBanner" + zSuffix), "Graphics/StoreScreen/banner.png")
				{
					ParentAnchor = anchor,
					HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
					Offset = new OpenTK.Vector2(215, 271),
					Width = 411f,
					Visible = true
				});

			AddSprite(new Sprite(LayoutOrders.GetZValue("StoreElementImage" + zSuffix), itemAsset)
				{
					ParentAnchor = anchor,
					HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
					Offset = new OpenTK.Vector2(215, 139),
					Width = 175f,
					Height = 175f,
					Visible = true
				});

			// The price is cast to long and divided by 100.0, so a price of 499 shows as 4.99
			// followed by the currency code, placed by the price container rather than by an
			// anchor offset.
			AddSprite(
					new TextPrinter(LayoutOrders.GetZValue("StoreElementBannerText" + zSuffix), "Graphics/Fonts/OutlinedFont")
					{
						TextContainer = _PriceContainer,
						HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
						Text = string.Format("{0} {1}", (long)product.Price / 100d, product.CurrencyCode),
						Colour = Colour.White,
						Visible = true
					}
			   );
		}

		/// <summary>
		/// PurchaseBtn and _PriceContainer are never passed to AddSprite, so they are disposed here
		/// by hand.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			PurchaseBtn?.Dispose();
			PurchaseBtn = null;

			_PriceContainer?.Dispose();
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		public void Enable()
		{
			foreach (var sprite in GetSprites())
				sprite.Colour = Colour.White;

			PurchaseBtn.InputEnabled = true;
			PurchaseBtn.Colour = Colour.White;
		}

		public void Disable()
		{
			foreach (var sprite in GetSprites())
				sprite.Colour = new Colour(0.6f, 0.6f, 0.6f);

			PurchaseBtn.InputEnabled = false;
			PurchaseBtn.Colour = new Colour(0.6f, 0.6f, 0.6f);
		}
	}
}
