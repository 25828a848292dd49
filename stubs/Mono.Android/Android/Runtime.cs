// Stand-in for the Android.Runtime attributes of Xamarin's Mono.Android (linker and binding markers; no behaviour).
using System;

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public PreserveAttribute() { }

		public PreserveAttribute(bool allMembers) { AllMembers = allMembers; }

		public bool AllMembers;

		public bool Conditional;
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}
}
