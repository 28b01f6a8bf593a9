// Stand-in for the Firebase Analytics SDK (a service that can't be had here), written from this project's calls.
using System.Collections.Generic;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static readonly List<string> Events = new List<string>();

		public static void LogEvent(string name) { Events.Add(name); }
		public static void LogEvent(string name, string parameterName, int parameterValue) { Add(name, parameterName, parameterValue); }
		public static void LogEvent(string name, string parameterName, long parameterValue) { Add(name, parameterName, parameterValue); }
		public static void LogEvent(string name, string parameterName, double parameterValue) { Add(name, parameterName, parameterValue); }
		public static void LogEvent(string name, string parameterName, string parameterValue) { Add(name, parameterName, parameterValue); }

		static void Add(string name, string parameterName, object value) { Events.Add(name + " " + parameterName + "=" + value); }
	}
}
