/*
 * Tells the type manager how to map Java class names in the com/tune package to managed type
 * names. RegisterPackages registers the package prefix together with a lookup function. That
 * function builds the mapping table the first time it runs, finds the managed name for a Java
 * name, and resolves it with Type.GetType.
 */
using System;
using Android.Runtime;

namespace Java.Interop {
	internal class __TypeRegistrations {

		/// <summary>
		/// Entries have the form "javaName:managedName". It stays null until the first lookup.
		/// </summary>
		static string[] package_com_tune_mappings;

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new string[]{
						"com/tune",
					}, new Converter<string, global::System.Type>[] {
						lookup_com_tune_package,
					});
		}

		/// <summary>
		/// Returns null when the table has no entry for the Java name. Type.GetType also returns
		/// null when the managed name does not resolve to a loaded type.
		/// </summary>
		static global::System.Type Lookup (string[] mappings, string javaType)
		{
			string t = TypeManager.LookupTypeMapping (mappings, javaType);
			if (t == null)
				return null;
			return Type.GetType (t);
		}

		static global::System.Type lookup_com_tune_package (string klass)
		{
			// Builds the table on the first call. Nested Java classes appear with '$' in the Java
			// name and '/' in the managed name.
			if (package_com_tune_mappings == null) {
			package_com_tune_mappings = new string[]{
					"com/tune/BuildConfig:Com.Tune.BuildConfig",
					"com/tune/Tune:Com.Tune.Tune",
					"com/tune/TuneConstants:Com.Tune.TuneConstants",
					"com/tune/TuneDeferredDplinkr:Com.Tune.TuneDeferredDplinkr",
					"com/tune/TuneEncryption:Com.Tune.TuneEncryption",
					"com/tune/TuneEvent:Com.Tune.TuneEvent",
					"com/tune/TuneEventItem:Com.Tune.TuneEventItem",
					"com/tune/TuneEventQueue:Com.Tune.TuneEventQueue",
					"com/tune/TuneEventQueue$Add:Com.Tune.TuneEventQueue/Add",
					"com/tune/TuneEventQueue$Dump:Com.Tune.TuneEventQueue/Dump",
					"com/tune/TuneGender:Com.Tune.TuneGender",
					"com/tune/TuneLocation:Com.Tune.TuneLocation",
					"com/tune/TuneParameters:Com.Tune.TuneParameters",
					"com/tune/TuneParameters$GetGAID:Com.Tune.TuneParameters/GetGAID",
					"com/tune/TuneParameters$GetWebViewUserAgent:Com.Tune.TuneParameters/GetWebViewUserAgent",
					"com/tune/TunePreloadData:Com.Tune.TunePreloadData",
					"com/tune/TuneTracker:Com.Tune.TuneTracker",
					"com/tune/TuneUrlKeys:Com.Tune.TuneUrlKeys",
					"com/tune/TuneUtils:Com.Tune.TuneUtils"
				};
			}
			// Example: "com/tune/TuneEvent" matches the entry
			// "com/tune/TuneEvent:Com.Tune.TuneEvent", so Com.Tune.TuneEvent is the name passed to
			// Type.GetType.
			return Lookup (package_com_tune_mappings, klass);
		}
	}
}
