// Stand-in for the Firebase Analytics SDK (a service that can't be had here), written from this project's calls.
using System.Collections.Generic;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static readonly List<string> Events = new List<string>();

		public static void LogEvent(string name, string parameterName, int parameterValue) { Events.Add(name + " " + parameterName + "=" + parameterValue); }
	}
}
