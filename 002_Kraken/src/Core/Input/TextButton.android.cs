/*
 * A Button with a TextPrinter label drawn one Z above it and placed at the centre of its hit box
 * plus an adjustable offset. It can be built directly or from a ParsedPackage. XMLToParsedPackage
 * turns XML into that package, and the short keys it writes are the ones the package constructor
 * reads. Overrides for position, Z, alpha, scale, visibility and disposal apply each change to the
 * base button first, then to the printer, so label and button stay in step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using OpenTK;

namespace Kraken.Core.Input
{
    public class TextButton : Button
    {
        /// <summary>
        /// Package type tag written by XMLToParsedPackage. It hides Button's tag of the same name,
        /// so packages from this class are marked as TextButtons.
        /// </summary>
        internal new const string PARSEDPACKAGENAME = "TextButton";

        /// <summary>
        /// Only constructors assign it. In the package constructor it stays null unless the package
        /// holds an FName or TPrinter entry.
        /// </summary>
        public readonly TextPrinter ButtonTextPrinter;
        /// <summary>
        /// Held here as well as on the printer, so TextColour can return it even without a printer
        /// and the package constructor can apply it after reading every value.
        /// </summary>
        private Colour _TextPrinterColour = Colour.White;
        private float _TextPrinterXOffset;
        private float _TextPrinterYOffset;

        /// <summary>
        /// The label starts at z + 1, centred both ways. A null buttonText leaves the printer's
        /// text untouched, because the Text setter ignores null.
        /// </summary>
        public TextButton(int z, string fontName, Sprite spriteLit,
            Sprite spriteLitPressed = null, Sprite spriteOff = null, Sprite spriteOffPressed = null,
            Sprite spriteInactive = null, Layout.Container container = null, string uniqueName = null, string buttonText = null)
            : base(z, spriteLit, spriteLitPressed, spriteOff, spriteOffPressed, spriteInactive, container, uniqueName)
        {
            ButtonTextPrinter = new TextPrinter(z + 1, fontName) {HorizontalAlign = Sprite.HorizontalAlignment.CENTER, VerticalAlign = Sprite.VerticalAlignment.CENTER};
            _TextPrinterXOffset = 0f;
            _TextPrinterYOffset = 0f;
            // Runs after the offsets are zeroed, so the label starts exactly at the hit box
            // centre.
            UpdateTextPrinterPosition();
            ButtonTextPrinter.Visible = true;
            Text = buttonText;
        }

        /// <summary>
        /// Reads each tuple by key after the base Button has taken its own values. FName builds a
        /// fresh centred printer at Z + 1; TPrinter rebuilds a whole printer from a nested packet
        /// and takes its text; TOX and TOY set the offset; TCR to TCA set colour channels; Text
        /// sets the label. When keys compete, the later one in the list wins, for the printer and
        /// for the text alike.
        /// </summary>
        public TextButton(ParsedPackage package)
            : base(package)
        {
            var text = string.Empty;
            // Channels the package does not give keep the values of Colour.White.
            var textColour = Colour.White;
            foreach (var value in package.Values)
            {
                switch (value.Item1)
                {
                    case "FName":
                        ButtonTextPrinter = new TextPrinter(Z + 1, (string)value.Item2)
                        {HorizontalAlign = Sprite.HorizontalAlignment.CENTER, VerticalAlign = Sprite.VerticalAlignment.CENTER};
                        break;
                    case "TPrinter":
                        ButtonTextPrinter = new TextPrinter(new ParsedPackage((Sbatman.Serialize.Packet) value.Item2), false);
                        text = ButtonTextPrinter.Text;
                        break;
                    case "TOX":
                        _TextPrinterXOffset = (float) value.Item2;
                        break;
                    case "TOY":
                        _TextPrinterYOffset = (float)value.Item2;
                        break;
                    case "TCR":
                        textColour.R = (float)value.Item2;
                        break;
                    case "TCG":
                        textColour.G = (float)value.Item2;
                        break;
                    case "TCB":
                        textColour.B = (float)value.Item2;
                        break;
                    case "TCA":
                        textColour.A = (float)value.Item2;
                        break;
                    case "Text":
                        text = (string) value.Item2;
                        break;
                }
            }
            // These are applied after the loop, so they reach whichever printer the package
            // produced, whatever order the keys came in. The label follows the button's current
            // visibility rather than always showing.
            _TextPrinterColour = textColour;
            ButtonTextPrinter.Text = text;
            ButtonTextPrinter.Colour = _TextPrinterColour;
            ButtonTextPrinter.Visible = Visible;
            UpdateTextPrinterPosition();
        }

        /// <summary>
        /// Starts from Button's package for the same node and appends label entries from child
        /// elements, with names matched case-insensitively: fontname, textprinter (nested as a
        /// packet), textoffset with X and Y attributes, textcolour with R, G, B and A attributes,
        /// and text. Numbers are parsed with the invariant culture, so 0.5 reads the same under any
        /// locale. A missing attribute throws when its Value is read, and other element names are
        /// skipped.
        /// </summary>
        public static new ParsedPackage XMLToParsedPackage(XElement node)
        {
            var parsedPackage = Button.XMLToParsedPackage(node);
            var builderList = new List<Tuple<string, object>>();
            foreach (var element in node.Elements())
            {
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "fontname":
                        builderList.Add(new Tuple<string, object>("FName", element.Value));
                        break;
                    case "textprinter":
                        builderList.Add(new Tuple<string, object>("TPrinter",
                            TextPrinter.XMLToParsedPackage(element).ToPacket()));
                        break;
                    case "textoffset":
                        builderList.Add(new Tuple<string, object>("TOX",
                            float.Parse(element.Attribute("X").Value,
                                CultureInfo.InvariantCulture.NumberFormat)));
                        builderList.Add(new Tuple<string, object>("TOY",
                            float.Parse(element.Attribute("Y").Value,
                                CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "textcolour":
                        builderList.Add(new Tuple<string, object>("TCR",
                            float.Parse(element.Attribute("R").Value,
                                CultureInfo.InvariantCulture.NumberFormat)));
                        builderList.Add(new Tuple<string, object>("TCG",
                            float.Parse(element.Attribute("G").Value,
                                CultureInfo.InvariantCulture.NumberFormat)));
                        builderList.Add(new Tuple<string, object>("TCB",
                            float.Parse(element.Attribute("B").Value,
                                CultureInfo.InvariantCulture.NumberFormat)));
                        builderList.Add(new Tuple<string, object>("TCA",
                            float.Parse(element.Attribute("A").Value,
                                CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "text":
                        builderList.Add(new Tuple<string, object>("Text", element.Value));
                        break;
                }
            }
            // Overwrites Button's type tag so the package is read back as a TextButton.
            parsedPackage.Type = PARSEDPACKAGENAME;
            parsedPackage.Values.AddRange(builderList);
            return parsedPackage;
        }

        /// <summary>
        /// The getter needs a printer. The setter ignores null and does nothing while no printer
        /// exists.
        /// </summary>
        public string Text
        {
            get { return ButtonTextPrinter.Text; }
            set
            {
                if (value == null)
                    return;
                if (ButtonTextPrinter != null)
                    ButtonTextPrinter.Text = value;
            }
        }

        /// <summary>
        /// Keeps the label one layer above the button: moving the button to Z 10 puts its text at
        /// 11.
        /// </summary>
        public override int Z
        {
            get { return base.Z; }
            set
            {
                base.Z = value;
                if (ButtonTextPrinter != null)
                    ButtonTextPrinter.Z = value + 1;
            }
        }

        /// <summary>
        /// The label fades together with the button.
        /// </summary>
        public override float Alpha
        {
            get { return base.Alpha; }
            set
            {
                base.Alpha = value;
                if (ButtonTextPrinter != null)
                    ButtonTextPrinter.Alpha = value;
            }
        }

        /// <summary>
        /// The colour is stored even without a printer, so the getter reports it either way.
        /// </summary>
        public Colour TextColour
        {
            get { return _TextPrinterColour; }
            set
            {
                _TextPrinterColour = value;
                if (ButtonTextPrinter != null)
                    ButtonTextPrinter.Colour = _TextPrinterColour;
            }
        }

        /// <summary>
        /// Setting any offset moves the label at once. The offset is added after centring, so 0,0
        /// means the hit box centre.
        /// </summary>
        public Vector2 TextOffset
        {
            get { return new Vector2(_TextPrinterXOffset, _TextPrinterYOffset); }
            set
            {
                _TextPrinterXOffset = value.X;
                _TextPrinterYOffset = value.Y;
                UpdateTextPrinterPosition();
            }
        }

        public float TextXOffset
        {
            get { return _TextPrinterXOffset; }
            set
            {
                _TextPrinterXOffset = value;
                UpdateTextPrinterPosition();
            }
        }

        public float TextYOffset
        {
            get { return _TextPrinterYOffset; }
            set
            {
                _TextPrinterYOffset = value;
                UpdateTextPrinterPosition();
            }
        }

        public override void SetPosition(float newX, float newY)
        {
            // The base call moves the button first, so the label is placed from the new X and Y.
            base.SetPosition(newX, newY);
            UpdateTextPrinterPosition();
        }

        /// <summary>
        /// Hit box centre plus offset. A button at X 100 with hit box width 40 and X offset 5 puts
        /// the text at 100 + 20 + 5 = 125.
        /// </summary>
        private void UpdateTextPrinterPosition()
        {
            var textNewX = X + HitBoxWidth/2f + _TextPrinterXOffset;
            var textNewY = Y + HitBoxHeight/2f + _TextPrinterYOffset;
            ButtonTextPrinter?.SetPosition(textNewX, textNewY);
        }

        public void SetTextPrinterFont(string fontPath)
        {
            ButtonTextPrinter?.SetFont(fontPath);
        }

        /// <summary>
        /// Scales only the label. The button keeps its own scale, unlike with the ScaleX and ScaleY
        /// overrides.
        /// </summary>
        public void SetTextPrinterScale(float xScale, float yScale)
        {
            if(ButtonTextPrinter!=null)
            ButtonTextPrinter.ScaleX = xScale;
            if (ButtonTextPrinter != null) ButtonTextPrinter.ScaleY = yScale;
        }

        /// <summary>
        /// Shows the label together with the button; Hide mirrors this.
        /// </summary>
        public override void Show()
        {
            if (ButtonTextPrinter != null)
                ButtonTextPrinter.Visible = true;
            base.Show();
        }

        public override void Hide()
        {
            if (ButtonTextPrinter != null)
                ButtonTextPrinter.Visible = false;
            base.Hide();
        }

        /// <summary>
        /// Forwards the flag, so an invisible override on the button also covers its label.
        /// </summary>
        internal override void SetInvisibleOverride(bool invisibleOverride)
        {
            base.SetInvisibleOverride(invisibleOverride);
            ButtonTextPrinter?.SetInvisibleOverride(invisibleOverride);
        }

        /// <summary>
        /// Only the printer's alignment changes; the anchor point from UpdateTextPrinterPosition
        /// stays where it is.
        /// </summary>
        public void SetTextHorizontalAlignment(Sprite.HorizontalAlignment alignmentVal)
        {
            if (ButtonTextPrinter != null) ButtonTextPrinter.HorizontalAlign = alignmentVal;
        }

        public void SetTextVerticalAlignment(Sprite.VerticalAlignment alignmentVal)
        {
            if (ButtonTextPrinter != null) ButtonTextPrinter.VerticalAlign = alignmentVal;
        }

        /// <summary>
        /// Only the setter is overridden; reading Scale uses the base getter.
        /// </summary>
        public override float Scale
        {
            set
            {
                base.Scale = value;
                if (ButtonTextPrinter != null)
                    ButtonTextPrinter.Scale = value;
            }
        }

        public override float ScaleX
        {
            get { return base.ScaleX; }
            set
            {
                base.ScaleX = value;
                if (ButtonTextPrinter != null)
                    ButtonTextPrinter.ScaleX = value;
            }
        }

        public override float ScaleY
        {
            get { return base.ScaleY; }
            set
            {
                base.ScaleY = value;
                if (ButtonTextPrinter != null)
                    ButtonTextPrinter.ScaleY = value;
            }
        }

        /// <summary>
        /// Disposes the label as well, since this button creates and holds it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            ButtonTextPrinter?.Dispose();
        }
    }
}
