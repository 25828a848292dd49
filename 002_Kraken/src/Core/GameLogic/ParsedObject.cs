using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Interfaces;

namespace Kraken.Core.GameLogic
{
    /// <summary>
    /// Base for objects built from layout XML or a ParsedPackage: a name that is never empty, plus
    /// a bag of extra string-keyed data.
    /// </summary>
    public abstract class ParsedObject : Object, INameable
    {
        #region ParsedType enum

        public enum ParsedType
        {
            LAYOUT,
            GAMEMODEL,
            CUSTOM
        }

        #endregion

        //Our Known Unique name in the CORE
        private string _UniqueName;

        //Some additional stuff for game model elements etc
        private readonly Dictionary<string, object> _AdditionalData = new Dictionary<string, object>();

        #region Constructors

        public ParsedObject(XElement node)
        {
            //--------------- TESTS ---------------------
            //Test Node is not Null
            if (node == null)
                throw new System.ArgumentNullException("node", "node is null, building from xml failed");

            // Any failure while reading, including duplicate additional data keys, is rethrown as
            // BadLayoutXML with the original error as the inner exception.
            try
            {
                var nodeName = "";
                if (node.Attributes().Any())
                {
                    foreach (var attribute in node.Attributes())
                    {
                        // Attribute names are matched case-insensitively; if a name repeats in
                        // different casing, the last one wins.
                        nodeName = attribute.Name.ToString().ToLowerInvariant();
                        switch (nodeName)
                        {
                                //get object name
                            case "referencename":
                                Name = attribute.Value;
                                break;
                        }
                    }
                }

                // Elements() searches only the direct children, so only this node's own
                // AdditionalData element is read.
                foreach (var element in node.Elements())
                {
                    nodeName = element.Name.ToString().ToLowerInvariant();

                    switch (nodeName)
                    {
                            //additional data tag present
                        case "additionaldata":
                            AdditionalDataFromXML(element);
                            break;
                    }
                }

            }
            catch (System.Exception e)
            {
                // Name is set by the virtual setter from inside the constructor, so a derived
                // override such as GameObject.Name runs before the derived fields are initialised.
                throw new BadLayoutXML("Failed to build reelset from XML ", e);
            }

            // A missing or blank referencename falls back to TypeName_guid so the name is never
            // empty.
            if (string.IsNullOrEmpty(Name) || string.IsNullOrWhiteSpace(Name))
                Name = GetType().Name + "_" + System.Guid.NewGuid();
        }

        /// <summary>
        /// Only the referencename is carried over, as key "N"; derived XMLToParsedPackage methods
        /// hide this one and add their own keys.
        /// </summary>
        public new static ParsedPackage XMLToParsedPackage(XElement node)
        {
            var newProps = new List<Tuple<string, object>>();

            if (node.Attributes().Any())
            {
                foreach (var attribute in node.Attributes())
                {
                    var nodeName = attribute.Name.ToString().ToLowerInvariant();
                    switch (nodeName)
                    {
                        //get object name
                        case "referencename":
                            newProps.Add(new Tuple<string, object>("N", attribute.Value));
                            break;
                    }
                }
            }

            // Type "XMLObject" marks a package at this level; derived versions replace it.
            return new ParsedPackage("XMLObject") { Values = newProps };
        }

        public ParsedObject(ParsedPackage package)
        {
            foreach (var tuple in package.Values)
            {
                switch (tuple.Item1)
                {
                    case "N":
                        Name = (string) tuple.Item2;
                        break;
                }
            }

            // Same fallback as the XML constructor, for packages with no "N" entry or a blank one.
            if (string.IsNullOrEmpty(Name) || string.IsNullOrWhiteSpace(Name))
                Name = GetType().Name + "_" + System.Guid.NewGuid();
        }

        protected ParsedObject(string name)
        {
            // IsNullOrWhiteSpace already covers the null and empty cases.
            if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(name))
                name = GetType().Name + "_" + System.Guid.NewGuid();

            Name = name;
        }

        #endregion

		public virtual string Name
		{
			get { return GetName(); }
			set { SetName(value);}
		}

        #region IDisposable

        /// <summary>
        /// Clears the additional data without taking its lock.
        /// </summary>
        public override void Dispose()
        {
            _Disposed = true;
            _AdditionalData.Clear();
        }

        #endregion

        /// <summary>
        /// Helper method to get and save attribute data from a xml node element
        /// </summary>
        /// <remarks>This method will throw a BadLayoutXML exception if no attribute
        /// was found, does not happen if the attribute is found though :)</remarks>
        /// <param name="name">Name of the attribute to query</param>
        /// <param name="element">Node to search</param>
        /// <param name="type">The "Type" of the object - for the error message information</param>
        /// <returns>string, of the contents of the attribute found</returns>
        public static string GetAttribute(string name, XElement element, string type)
        {
            if (!element.HasAttributes)
                throw new BadLayoutXML(string.Format("{0} does not have any attributes defined for {1}", type, element.Name));

            if (!AttributeExists(element, name))
                throw new BadLayoutXML(string.Format("{0} does not have the attribute {1} defined for element {2}", type, name, element.Name));

            // Only reached after AttributeExists, so this lookup always finds an attribute and
            // never returns null.
            return element.Attributes()
                .Where(attrib => attrib.Name.ToString().ToLowerInvariant().Equals(name.ToLowerInvariant()))
                .Select(attrib => attrib.Value)
                .FirstOrDefault();
        }

        /// <summary>
        /// Helper method to check if a attribute exists
        /// </summary>
        /// <param name="element">Attribude or Element that contains attributes</param>
        /// <param name="name">Name of the attribute to query</param>
        /// <returns>true - it was found</returns>
        public static bool AttributeExists(XElement element, string name)
        {
            // Case-insensitive match, consistent with the way GetAttribute selects the attribute.
            return element.Attributes() != null && element.Attributes().Any(attrib => attrib.Name.ToString().ToLowerInvariant().Equals(name.ToLowerInvariant()));
        }

        #region Additional property handling

        /// <summary>
        /// Adds the value or replaces an existing one; taking the lock keeps the check and the
        /// write together.
        /// </summary>
        public void SetAdditionalProperty(string name, object value)
        {
            lock (_AdditionalData)
            {
                if (_AdditionalData.ContainsKey(name))
                {
                    _AdditionalData[name] = value;
                    return;
                }

                _AdditionalData.Add(name, value);
            }
        }

        public object GetAdditionalProperty(string name)
        {
            lock (_AdditionalData)
            {
                // A missing key and a stored null both return null.
                if (_AdditionalData.ContainsKey(name))
                    return _AdditionalData[name];

                return null;
            }
        }

        #endregion

        #region XML handling

        /// <summary>
        /// Handles Additional data passed across in constructor
        /// </summary>
        /// <param name="node">Additional data node</param>
        private void AdditionalDataFromXML(XElement node)
        {
            //its not our type of node.
            if (!node.Name.ToString().Equals("additionaldata", System.StringComparison.CurrentCultureIgnoreCase))
                return;

            //Get all the additional data and store it
            foreach (var element in node.Elements())
            {
                // Each direct child's value is its text content. Add throws on a duplicate name.
                _AdditionalData.Add(element.Name.ToString(), element.Value);
            }
        }

        /// <summary>
        /// Static Xml Maker for Additional Data tag we have
        /// </summary>
        /// <returns>XElement</returns>
        private XElement AdditionalDataToXml()
        {
            var mainElement = new XElement("AdditionalData");
            foreach (var element in _AdditionalData)
            {
                // Values are written with XElement's own conversion, so values that are not
                // strings come back as text when read in again.
                mainElement.Add(new XElement(element.Key, element.Value));
            }

            return mainElement;
        }

        #endregion

        #region INamable

        private string GetName()
        {
            return _UniqueName;
        }

        private void SetName(string name)
        {
            _UniqueName = name;
        }

        #endregion

        #region Data Serializations

        /// <summary>
        /// Save XML to a file
        /// </summary>
        /// <param name="filename">File Location</param>
        /// <param name="element">Element to save</param>
        /// <param name="type">Type of the Element (*actual* type)</param>
        public static void SaveXML(string filename, XElement element, ParsedType type)
        {
            //Open file
            using (var fileStream = System.IO.File.Create(filename))
            {
                //Save XML as stream
                SaveXML(fileStream, element, type);
            }
        }

        /// <summary>
        /// Save XML to Location
        /// </summary>
        /// <param name="outputStream">Anything You Need to Store from Root, this means Layouts are stored with Root "Layout", Models have root "GameModels"</param>
        /// <param name="element">Element To save</param>
        /// <param name="type">Type of the Element(*actual* type)</param>
        public static void SaveXML(System.IO.Stream outputStream, XElement element, ParsedType type)
        {
            SaveXML(outputStream, new List<XElement> { element }, type);
        }

        /// <summary>
        /// Save XML to Location
        /// </summary>
        /// <param name="outputStream">Anything You Need to Store from Root, this means Layouts are stored with Root "Layout", Models have root "GameModels"</param>
        /// <param name="elements">Elements To save as Children</param>
        /// <param name="type">Type of the Element(*actual* type)</param>
        public static void SaveXML(System.IO.Stream outputStream, IEnumerable<XElement> elements, ParsedType type)
        {
            //Make new Document
            var mainDocument = new XDocument();

            //Create Root element
            XElement rootElement;
            // This is a namespace named "xsi" rather than the namespace URI bound to the xsi
            // prefix, so schemaLocation is written in a different namespace from the declared xsi
            // one.
            XNamespace ns = "xsi";

            switch (type)
            {
                case ParsedType.LAYOUT:
                    rootElement = new XElement("Layout");
                    rootElement.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
                    rootElement.Add(new XAttribute(ns + "schemaLocation", "Layout.xsd"));
                    foreach (var element in elements.Where(element => element != null))
                    {
                        rootElement.Add(element);
                    }
                    break;
                case ParsedType.GAMEMODEL:
                    // First() throws on an empty sequence; any elements after the first are not
                    // saved.
                    rootElement = elements.First();
                    break;
                case ParsedType.CUSTOM:
                    rootElement = elements.First();
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("type");
            }

            //Add to Doc
            if (rootElement != null)
            {
                mainDocument.Add(rootElement);
            }

            //Save Document to Location
            mainDocument.Save(outputStream);
        }

        #endregion

        #region XML Stuff

        /// <summary>
        /// Returns the Element from this node
        /// </summary>
        /// <param name="node">XElement Node</param>
        /// <returns>XElement Node</returns>
        public static XElement GetXElement(XElement node)
        {

            // Writing into a new document makes the returned element a detached copy.
            var mDoc = new XDocument();
            using (var xmlWriter = mDoc.CreateWriter())
                node.WriteTo(xmlWriter);

            return mDoc.Root;
        }

        /// <summary>
        /// Returns XML Node from Object
        /// </summary>
        /// <param name="element">Object to convert to node</param>
        /// <returns>XML Node</returns>
        public static XElement GetXmlNode(XElement element)
        {

            using (var xmlReader = element.CreateReader())
                return (XElement) XDocument.Load(xmlReader).FirstNode;
        }

        #endregion
    }
}
