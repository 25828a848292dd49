/*
 * Loads layout XML, creating anchors and containers as it reads and caching named scene, action,
 * animation and list nodes by ReferenceName for later lookup. A file load runs either on the
 * calling thread or on a background task. For background loads the names sit in _XMLInLoading
 * until the task ends, so IsLoadingXML can report pending work. The node and package caches are
 * dictionaries used under locks. StaticDispose clears the node cache and disposes known anchors,
 * containers and the root anchor, and StaticInit recreates the root afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using System.Xml.Linq;

using OpenTK;

using Kraken.Core.Assets;

namespace Kraken.Core.Layout
{
	public static class LayoutIo
	{
		/// <summary>
		/// The top-level anchor at 0,0. StaticDispose sets it to null and StaticInit rebuilds it.
		/// </summary>
		internal static Anchor RootAnchor = new Anchor("_SUPERROOT", 0,0, true);

		public static Anchor GetRootAnchor()
		{
			return RootAnchor;
		}

		/// <summary>
		/// A synchronous load lets exceptions reach the caller. A background load returns at once
		/// and only logs its errors.
		/// </summary>
		public static void LoadXML(string filename, bool forceSynchronousLoad = false)
		{
			if (forceSynchronousLoad)
			{
				using (Stream stream = Core.Sys.Io.Open(filename))
				{
					if (stream == null)
					{
						throw new FileNotFoundException("XML File Not Found!! ("+filename+")");
					}

					LoadXML(stream);
				}
			}
			else
			{
				// The name is added before the task starts, so IsLoadingXML is already true when
				// this call returns.
				lock (_XMLInLoading)
				{
					_XMLInLoading.Add(filename);
				}
				Task.Run(() =>
				{
					try
					{
						using (Stream stream = Core.Sys.Io.Open(filename))
						{
							if (stream == null)
							{
								// The name is still removed from the loading list when this throws.
								throw new FileNotFoundException("XML File Not Found!! ("+filename+")");
							}
							LoadXML(stream);
						}
					}
					catch (Exception ex)
					{
						ErrorManagement.Logger.Log(ErrorManagement.Logger.LogType.ERROR, ex);
					}
					finally
					{
						lock (_XMLInLoading)
						{
							_XMLInLoading.Remove(filename);
						}
					}
				});
			}
		}

		/// <summary>
		/// The background variant loads every file in order on one task. The first failure skips
		/// the rest of the array, but the finally block still removes every name once for each time
		/// it was added.
		/// </summary>
		public static void LoadXML(String[] filename, bool forceSynchronousLoad = false)
		{
			if (forceSynchronousLoad)
			{
				foreach (String file in filename)
				{
					using (Stream stream = Core.Sys.Io.Open(file))
					{
						if (stream == null)
						{
							throw new FileNotFoundException("XML File Not Found!! (" + file + ")");
						}

						LoadXML(stream);
					}
				}
			}
			else
			{
				lock (_XMLInLoading)
				{
					_XMLInLoading.AddRange(filename);
				}
				Task.Run(() =>
				{
					try
					{
						foreach (string file in filename)
						{
							using (Stream stream = Core.Sys.Io.Open(file))
							{
								if (stream == null)
								{
									throw new FileNotFoundException("XML File Not Found!! (" + file + ")");
								}
								LoadXML(stream);
							}
						}
					}
					catch (Exception ex)
					{
						ErrorManagement.Logger.Log(ErrorManagement.Logger.LogType.ERROR, ex);
					}
					finally
					{
						lock (_XMLInLoading)
						{
							foreach (string file in filename)
							{
								_XMLInLoading.Remove(file);
							}
						}
					}
				});
			}
		}

		public static bool IsLoadingXML()
		{
			bool result;
			lock (_XMLInLoading)
			{
				result = _XMLInLoading.Count > 0;
			}
			return result;
		}

		internal static void StaticInit()
		{
			if (RootAnchor == null)
			{
				RootAnchor = new Anchor("_SUPERROOT", 0, 0, true);
			}
		}

		/// <summary>
		/// Walks the siblings of the document's root element. A Layout element is replaced by its
		/// first descendant, and xml elements are stepped over.
		/// </summary>
		public static void LoadXML(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			XElement node = XDocument.Load(stream).Descendants().First();
			while (node != null)
			{
				if ("Layout".Equals(node.Name.ToString(), StringComparison.OrdinalIgnoreCase))
				{
					node = node.Descendants().First();
					continue;
				}

				if (node.Name.ToString().Equals("xml", StringComparison.OrdinalIgnoreCase))
				{
					node = (XElement)node.NextNode;
					continue;
				}

				switch (node.Name.ToString().ToLower())
				{
					case "anchor":
						new Anchor(node);
						break;
					case "container":
						new Container(node);
						break;

					#region precaching
					case "scene":
					case "reelset":
					case "action":
					case "animation": //animation sequence
					case "animationsequence":
					case "orderedlist":
						// Needs a ReferenceName attribute. A name that is already registered makes
						// Dictionary.Add throw.
						RegisterLoadedNode(node.Attribute("ReferenceName").Value, node);
						break;
					#endregion

					#region includes
					case "file":
						// Included files load synchronously and recursively on the current thread
						// before the walk continues.
						LoadXML(node.Attribute("Path").Value, true);
						break;
					#endregion
				}

				// Comments between elements are skipped. Running past the last sibling yields
				// null, which ends the loop.
				XNode finalNode = node.NextNode;
				while (finalNode is XComment)
				{
					finalNode = finalNode.NextNode;
				}
				node = (XElement)finalNode;
			}
		}

		/// <summary>
		/// Depth-first search in document order. It returns the first element whose ReferenceName
		/// matches in any case, or null.
		/// </summary>
		private static XElement FindNodeRecursive(XElement node, string refName)
		{
			foreach (XElement child in node.Elements())
			{
				if (child.Attributes().Any() && child.Attribute("ReferenceName") != null && child.Attribute("ReferenceName").Value.Equals(refName, StringComparison.OrdinalIgnoreCase))
				{
					return child;
				}
				if (child.Descendants().Any())
				{
					XElement tempNode = FindNodeRecursive(child, refName);
					if (tempNode != null)
					{
						return tempNode;
					}
				}
			}

			return null;
		}

		#region pre-caching xml
		static readonly Dictionary<string, XElement> _LoadedNode = new Dictionary<string, XElement>();
		static readonly Dictionary<string, ParsedPackage> _LoadedPackage = new Dictionary<string, ParsedPackage>();
		static readonly List<string> _XMLInLoading = new List<string>(); //temp while we wait for the xml to load

		#region loading/unloading the xml
		/// <summary>
		/// Throws KeyNotFoundException for an unknown name; check IsXMLNodeRegistered first.
		/// </summary>
		public static XElement GetLoadedNode(string name)
		{
			lock (_LoadedNode)
			{
				return _LoadedNode[name];
			}
		}

		public static ParsedPackage GetLoadedPackage(string name)
		{
			lock (_LoadedPackage)
			{
				return _LoadedPackage[name];
			}
		}

		internal static XElement RegisterLoadedNode(string name, XElement node)
		{
			lock (_LoadedNode)
			{
				_LoadedNode.Add(name, node);
			}
			return node;
		}

		internal static void UnRegisterLoadedNode(string name)
		{
			lock (_LoadedNode)
			{
				_LoadedNode.Remove(name);
			}
		}

		internal static void RegisterLoadedPackage(string name, ParsedPackage package)
		{
			lock (_LoadedPackage)
			{
				_LoadedPackage.Add(name, package);
			}
		}

		internal static void UnRegisterLoadedPackage(string name)
		{
			lock (_LoadedPackage)
			{
				_LoadedPackage.Remove(name);
			}
		}

		public static bool IsXMLNodeRegistered(string name)
		{
			lock (_LoadedNode)
			{
				return _LoadedNode.ContainsKey(name);
			}
		}

		/// <summary>
		/// A linear scan over the cached values, comparing XElement references.
		/// </summary>
		public static bool IsXMLNodeRegistered(XElement node)
		{
			lock (_LoadedNode)
			{
				return _LoadedNode.ContainsValue(node);
			}
		}

		public static XElement[] GetAllLoadedNodes()
		{
			lock (_LoadedNode)
			{
				return _LoadedNode.Values.ToArray();
			}
		}

		/// <summary>
		/// Only the node cache is cleared here; registered packages remain.
		/// </summary>
		public static void StaticDispose()
		{
			lock (_LoadedNode)
			{
				_LoadedNode.Clear();
			}

			foreach(Anchor anchor in Anchor.GetAllKnownAnchors())
			{
				anchor.Dispose();
			}
			Anchor.KnownAnchorList.Clear();
			foreach(Container container in Container.KnownContainerList.Values.ToList())
			{
				container.Dispose();
			}
			Container.KnownContainerList.Clear();

			RootAnchor.Dispose();
			RootAnchor = null;
		}

		#endregion
		#endregion

		#region Extension methods
		public static XElement Find(this XElement val, string refName)
		{
			return FindNodeRecursive(val, refName);
		}

		/// <summary>
		/// Needs both X and Y attributes, otherwise it returns (0,0). Single.TryParse uses the
		/// current culture and leaves a component at 0 when its text does not parse.
		/// </summary>
		public static Vector2 ToVector2(this XElement node)
		{
			Vector2 result = new Vector2();
			if(node != null && node.Attributes().Any())
			{
				if(node.Attribute("X") != null && node.Attribute("Y") != null)
				{
					Single.TryParse(node.Attribute("X").Value, out result.X);
					Single.TryParse(node.Attribute("Y").Value, out result.Y);

					return result;
				}
			}

			return new Vector2();
		}
		#endregion
	}
}
