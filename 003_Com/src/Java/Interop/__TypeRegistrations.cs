using System;
using Android.Runtime;

namespace Java.Interop {
	/// <summary>
	/// Tells the runtime which managed type wraps a given Java class under com/tune, so Java
	/// instances get wrappers of the mapped type.
	/// </summary>
	internal class __TypeRegistrations {

		static string[] package_com_tune_mappings;

		public static void RegisterPackages ()
		{
			// Registers the package prefix with its lookup function. Lookups for names outside
			// com/tune never reach this class.
			TypeManager.RegisterPackages (
					new string[]{
						"com/tune",
					}, new Converter<string, global::System.Type>[] {
						lookup_com_tune_package,
					});
		}

		/// <summary>
		/// Returns null when the Java name has no entry, or when Type.GetType cannot load the named
		/// managed type.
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
			// The table is built on the first lookup rather than at registration. Each entry reads
			// "java/name:Managed.Name", and $ marks a nested Java class.
			if (package_com_tune_mappings == null) {
			package_com_tune_mappings = new string[]{
					"com/tune/BuildConfig:ZalmeLio.BuildConfig",
					"com/tune/Tune:ZalmeLio.Tune",
					"com/tune/TuneConstants:ZalmeLio.TuneConstants",
					"com/tune/TuneDeferredDplinkr:ZalmeLio.TuneDeferredDplinkr",
					"com/tune/TuneEncryption:ZalmeLio.TuneEncryption",
					"com/tune/TuneEvent:ZalmeLio.TuneEvent",
					"com/tune/TuneEventItem:ZalmeLio.TuneEventItem",
					"com/tune/TuneEventQueue:ZalmeLio.TuneEventQueue",
					"com/tune/TuneEventQueue$Add:ZalmeLio.TuneEventQueue/Add",
					"com/tune/TuneEventQueue$Dump:ZalmeLio.TuneEventQueue/Dump",
					"com/tune/TuneGender:ZalmeLio.TuneGender",
					"com/tune/TuneLocation:ZalmeLio.TuneLocation",
					"com/tune/TuneParameters:ZalmeLio.TuneParameters",
					"com/tune/TuneParameters$GetGAID:ZalmeLio.TuneParameters/GetGAID",
					"com/tune/TuneParameters$GetWebViewUserAgent:ZalmeLio.TuneParameters/GetWebViewUserAgent",
					"com/tune/TunePreloadData:ZalmeLio.TunePreloadData",
					"com/tune/TuneTracker:ZalmeLio.TuneTracker",
					"com/tune/TuneUrlKeys:ZalmeLio.TuneUrlKeys",
					"com/tune/TuneUtils:ZalmeLio.TuneUtils"
				};
			}
			return Lookup (package_com_tune_mappings, klass);
		}
	}
}
