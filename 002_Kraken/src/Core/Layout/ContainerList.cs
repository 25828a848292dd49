/*
 * Builds a grid of Container objects hung under a private anchor and scrolls that anchor
 * vertically when the mouse drags inside the list's area. Both constructors fill the size
 * settings, create the anchor at the parent's position, call CreateContainers to lay out rows and
 * measure the content height, then hook the press, move and release events. The mouse handlers
 * only record the press state and a target position. Update then eases the anchor toward that
 * target each frame and, once the button is up, pulls the target back to the top or bottom limit.
 * Dispose releases the containers and the anchor and unhooks the handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Linq;

using OpenTK;

using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined;
using Kraken.Core.GameLogic;

namespace Kraken.Core.Layout
{
	public class ContainerList : GameObject
	{
		/// <summary>
		/// Used as the package Type tag and passed to GetAttribute when reading the Dimensions
		/// element.
		/// </summary>
		internal const string PARSEDPACKAGENAME = "ContainerList";
		/// <summary>
		/// Vertical gap added before each new row and once more for the last row.
		/// </summary>
		const float ELEMENT_PADDING = 20;
		/// <summary>
		/// A drag must pass this many units vertically before the list scrolls, so small jitter
		/// during a press is not taken as a scroll.
		/// </summary>
		const float MOUSE_MOVE_MARGIN = 10;

		/// <summary>
		/// Fraction of the remaining gap covered per Update. At 0.1 a gap of 50 closes by 5, then
		/// 4.5, and so on.
		/// </summary>
		readonly float _ListMovementSpeed = 0.1f;
		readonly float _BottomPadding;
		readonly float _ContainerHeight;
		readonly float _Height;
		readonly int _NumberColumns;
		readonly int _NumberElements;
		readonly float _Width;

		/// <summary>
		/// Total content height measured from the container anchor: the rows, their padding and
		/// _BottomPadding.
		/// </summary>
		float _BottomOfList;
		Anchor _ContainerAnchor;
		List<Container> _Containers;
		bool _MouseIsDown;
		bool _MouseMoved;
		/// <summary>
		/// How far the scroll has eased so far; Update moves it toward _TargetMousePosition and
		/// shifts the anchor by the same Y step.
		/// </summary>
		Vector2 _PreviousMousePosition;
		Vector2 _TargetMousePosition;
		float _MoveRange;

		#region user variables
		public bool Enabled { get; set; }
		#endregion

		/// <summary>
		/// Receives the scroll proportion: 0 with the anchor at the parent's Y, 1 when it has moved
		/// up by _MoveRange.
		/// </summary>
		public Action<float> OnListMove;
		public Action OnPress;

		/// <summary>
		/// The anchor must exist before CreateContainers runs, because every container is placed
		/// relative to it.
		/// </summary>
		public ContainerList(Anchor parentAnchor, float width, float height, float containerHeight, int columns, int numElements, string containerPrefix, float listMovementSpeed = 0.1f, float bottomExtra = 0) : base(true, false)
		{
			_ContainerAnchor = new Anchor(containerPrefix + "Anchor", parentAnchor.X, parentAnchor.Y);

			_Width = width;
			_Height = height;
			_ListMovementSpeed = listMovementSpeed;
			_NumberColumns = columns;
			_BottomPadding = bottomExtra;
			_ContainerHeight = containerHeight;
			_NumberElements = numElements;
			ParentAnchor = parentAnchor;

			_MouseIsDown = false;

			Enabled = true;

			CreateContainers(containerPrefix);
			EventsService.HookEvent(Events.Defined.Input.MousePressed, OnMousePressed);
			EventsService.HookEvent(Events.Defined.Input.MouseMoved, OnMouseMoved);
			EventsService.HookEvent(Events.Defined.Input.MouseReleased, OnMouseReleased);
		}

		/// <summary>
		/// The readonly fields can be set inside the loop because this is a constructor. Unknown
		/// keys are ignored. Missing keys leave a field at 0, except the speed, which keeps its 0.1
		/// initializer.
		/// </summary>
		public ContainerList(ParsedPackage package) : base (package, true, false)
		{
			string containerPrefix = "";
			bool enabled = true;
			foreach (Tuple<string, object> kvp in package.Values)
			{
				switch (kvp.Item1)
				{
					case "CPrefix":
						containerPrefix = (string)kvp.Item2;
						break;
					case "Width":
						_Width = (float)kvp.Item2;
						break;
					case "Height":
						_Height = (float)kvp.Item2;
						break;
					case "CHeight":
						_ContainerHeight = (float)kvp.Item2;
						break;
					case "NOColumns":
						_NumberColumns = (int)kvp.Item2;
						break;
					case "NOElements":
						_NumberElements = (int)kvp.Item2;
						break;
					case "LMSpeed":
						_ListMovementSpeed = (float)kvp.Item2;
						break;
					case "BPadding":
						_BottomPadding = (float)kvp.Item2;
						break;
					case "Enabled":
						enabled = (bool)kvp.Item2;
						break;
				}
			}

			// ParentAnchor is not assigned in this constructor, so it must already be set when the
			// loop finishes.
			if (ParentAnchor == null)
			{
				throw new ErrorManagement.Exceptions.BadLayoutXML("ParentAnchor must be defined!");
			}

			// The prefix names the anchor and every container (prefix plus index), so it cannot be
			// empty.
			if (containerPrefix == "")
			{
				throw new ErrorManagement.Exceptions.BadLayoutXML("A unique ContainerPrefix must be defined!");
			}

			_ContainerAnchor = new Anchor(containerPrefix + "Anchor", ParentAnchor.X, ParentAnchor.Y);
			CreateContainers(containerPrefix);

			_MouseIsDown = false;
			// Uses any "Enabled" value read from the package above, defaulting to true.
			Enabled = enabled;

			EventsService.HookEvent(Events.Defined.Input.MousePressed, OnMousePressed);
			EventsService.HookEvent(Events.Defined.Input.MouseMoved, OnMouseMoved);
			EventsService.HookEvent(Events.Defined.Input.MouseReleased, OnMouseReleased);
		}

		/// <summary>
		/// Child element names are matched in any case and unknown ones are skipped. Numbers are
		/// parsed with the invariant culture, so "1.5" reads the same in any locale, and bad text
		/// throws from Parse.
		/// </summary>
		public static ParsedPackage XMLToParsedPackage(XElement node)
		{
			ParsedPackage parsedPackage = GameObject.XMLToParsedPackage(node);
			List<Tuple<string, object>> values = new List<Tuple<string, object>>();

			//handle our items
			foreach (var nodeChild in node.Elements())
			{
				switch (nodeChild.Name.ToString().ToLowerInvariant())
				{
					case "containerprefix":
						values.Add(new Tuple<string, object>("CPrefix", nodeChild.Value));
						break;
					case "dimensions":
						// A Dimensions element with no attributes fails here. If it has only some
						// of them, GetAttribute is left to handle the missing Width or Height.
						if (!nodeChild.Attributes().Any())
						{
							throw new ErrorManagement.Exceptions.BadLayoutXML("Dimensions needs Width and Height attributes");
						}
						values.Add(new Tuple<string, object>("Width", float.Parse(GameLogic.ParsedObject.GetAttribute("Width", nodeChild, PARSEDPACKAGENAME), System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
						values.Add(new Tuple<string, object>("Height", float.Parse(GameLogic.ParsedObject.GetAttribute("Height", nodeChild, PARSEDPACKAGENAME), System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
						break;
					case "containerheight":
						values.Add(new Tuple<string, object>("CHeight", float.Parse(nodeChild.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
						break;
					case "numberofcolumns":
						values.Add(new Tuple<string, object>("NOColumns", int.Parse(nodeChild.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
						break;
					case "numberofelements":
						values.Add(new Tuple<string, object>("NOElements", int.Parse(nodeChild.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
						break;
					case "listmovementspeed":
						values.Add(new Tuple<string, object>("LMSpeed", float.Parse(nodeChild.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
						break;
					case "bottompadding":
						values.Add(new Tuple<string, object>("BPadding", float.Parse(nodeChild.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
						break;
					case "enabled":
						values.Add(new Tuple<string, object>("Enabled", Boolean.Parse(nodeChild.Value)));
						break;
				}
			}

			parsedPackage.Type = PARSEDPACKAGENAME;
			parsedPackage.Values.AddRange(values);

			return parsedPackage;
		}

		#region getters/setters
		public List<Container> Containers
		{
			get
			{
				return _Containers;
			}
			private set
			{
				_Containers = value;
			}
		}
		public float Width
		{
			get
			{
				return _Width;
			}
		}
		public float Height
		{
			get
			{
				return _Height;
			}
		}
		public bool Pressed
		{
			get
			{
				return _MouseIsDown;
			}
		}
		#endregion

		public void CreateContainers(string containerPrefix)
		{
			Containers = new List<Container>();

			float containerYPos = 0;
			float containerXPos = 0;
			_BottomOfList = 0;

			// With 0 columns each container takes the full width, so every element gets its own
			// row.
			float containerWidth = _NumberColumns != 0 ? _Width / _NumberColumns : _Width;

			// Example: width 300, 3 columns, 7 elements gives container width 100. Elements 0 to 2
			// sit at x 0, 100 and 200. At element 3, x reaches 300, so it wraps to y = 20 +
			// height. That makes three rows.
			for (int i = 0; i < _NumberElements; i++)
			{
				if (containerXPos >= _Width)
				{
					containerXPos = 0;
					containerYPos += ELEMENT_PADDING;
					containerYPos += _ContainerHeight;

					_BottomOfList += ELEMENT_PADDING + _ContainerHeight;
				}

				Containers.Add(new Container(containerPrefix + i, _ContainerAnchor, containerWidth, _ContainerHeight, containerXPos, containerYPos,
					Container.HAlignment.LEFT, Container.VAlignment.TOP));

				containerXPos += containerWidth;
			}

			// The last row is counted after the loop, even when there are no elements. For the
			// 3-row example, _BottomOfList is 3 × (20 + height) plus the bottom padding.
			_BottomOfList += ELEMENT_PADDING + _ContainerHeight;
			_BottomOfList += _BottomPadding;

			// Scroll span beyond the visible height; negative or zero when the list fits, in
			// which case no OnListMove proportion is reported.
			_MoveRange = _BottomOfList - _Height;
		}

		/// <summary>
		/// Expects data to be an object[] holding the X and Y floats at indexes 0 and 1. A press
		/// while already down is ignored. Points exactly on the edge fall outside the strict
		/// bounds.
		/// </summary>
		public void OnMousePressed(object data)
		{
			if (!Enabled)
			{
				return;
			}

			if (_MouseIsDown)
			{
				return;
			}

			float clientX = (float) ((object[]) data)[0];
			float clientY = (float) ((object[]) data)[1];

			// Cleared on every accepted call, even one outside the list, so IsMoving reports false
			// after any press.
			_MouseMoved = false;

			if (clientX > ParentAnchor.X && clientX < (ParentAnchor.X + _Width) &&
			    clientY > ParentAnchor.Y && clientY < (ParentAnchor.Y + _Height))
			{
				_MouseIsDown = true;

				if (OnPress != null)
				{
					OnPress();
				}

				// Both positions are made equal so Update does not move the list until a real drag
				// sets a new target.
				_PreviousMousePosition = _TargetMousePosition = new Vector2(clientX, clientY);
			}
		}

		public void OnMouseMoved(object data)
		{
			if (!Enabled)
			{
				return;
			}

			if (_MouseIsDown)
			{
				float clientX = (float) ((object[]) data)[0];
				float clientY = (float) ((object[]) data)[1];

				// The distance is measured from _PreviousMousePosition, which Update also
				// advances. Example: pressing at y=100, moving to 105 does nothing, while moving
				// to 112 starts the scroll.
				float dist = clientY - _PreviousMousePosition.Y;

				if (!_MouseMoved)
				{
					if (dist > MOUSE_MOVE_MARGIN || dist < -MOUSE_MOVE_MARGIN)
					{
						_MouseMoved = true;
					}
				}

				// Once the margin is passed, the target follows the cursor for the rest of the
				// drag.
				if (_MouseMoved)
				{
					_TargetMousePosition = new Vector2(clientX, clientY);
				}
			}
		}

		/// <summary>
		/// Stays true after the release until the next press.
		/// </summary>
		public bool IsMoving()
		{
			return _MouseMoved;
		}

		/// <summary>
		/// Not gated by Enabled or by the bounds, so any release anywhere ends the drag.
		/// </summary>
		public void OnMouseReleased(object data)
		{
			_MouseIsDown = false;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			//only if we aren't super close already
			if ((_TargetMousePosition - _PreviousMousePosition).Length > 0.001f)
			{
				Vector2 newMouse = _TargetMousePosition - _PreviousMousePosition;
				newMouse *= _ListMovementSpeed;
				_PreviousMousePosition += newMouse;

				float yPos = _ContainerAnchor.Y + newMouse.Y;
				_ContainerAnchor.SetPosition(_ContainerAnchor.X, yPos);

				// Skipped when the content fits the view, which keeps the divisor positive.
				if (OnListMove != null && _MoveRange > 0)
				{
					OnListMove((ParentAnchor.Y - _ContainerAnchor.Y) / _MoveRange);
				}
			}

			// Only after release. Setting _PreviousMousePosition.Y to the anchor's Y makes the
			// remaining gap equal the distance back to the limit, so the easing above drives the
			// anchor there.
			if (!_MouseIsDown)
			{
				float dist = _TargetMousePosition.Y - _PreviousMousePosition.Y;

				//if we've gone too far up we gotta set the target to the start of the list
				if (_ContainerAnchor.Y > ParentAnchor.Y && dist > 0)
				{
					_PreviousMousePosition.Y = _ContainerAnchor.Y;
					_TargetMousePosition.Y = ParentAnchor.Y;
				}
				//if we've went too low we gotta set the target to the other way, more readable then the else in the end
				else if (_ContainerAnchor.Y + _BottomOfList < ParentAnchor.Y + _Height && dist < 0)
				{
					_PreviousMousePosition.Y = _ContainerAnchor.Y;

					if (_BottomOfList >= _Height)
					{
						_TargetMousePosition.Y = ParentAnchor.Y - (_BottomOfList - _Height);
					}
					else
					{
						_TargetMousePosition.Y = ParentAnchor.Y;
					}
				}
			}
		}

		/// <summary>
		/// The inverse of OnListMove. Copying the target into the previous position stops any
		/// easing in progress. Example: range 200 and proportion 0.5 place the anchor 100 above the
		/// parent.
		/// </summary>
		public void SetListProportion(float proportion)
		{
			_PreviousMousePosition = _TargetMousePosition;

			float moveAmount = _MoveRange * proportion;

			_ContainerAnchor.SetPosition(_ContainerAnchor.X, ParentAnchor.Y - moveAmount);
		}

		/// <summary>
		/// Unhooks the same three handlers both constructors hook.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			if (_Containers != null)
			{
				foreach (Container cont in _Containers)
				{
					cont.Dispose();
				}
			}

			_ContainerAnchor.Dispose();
			_ContainerAnchor = null;
			_Containers = null;

			EventsService.UnHookEvent(Events.Defined.Input.MousePressed, OnMousePressed);
			EventsService.UnHookEvent(Events.Defined.Input.MouseMoved, OnMouseMoved);
			EventsService.UnHookEvent(Events.Defined.Input.MouseReleased, OnMouseReleased);
		}
	}
}
