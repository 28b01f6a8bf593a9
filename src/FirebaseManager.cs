using Firebase.Analytics;

/// <summary>
/// Sends analytics events to Firebase.
/// </summary>
public static class FirebaseManager
{
	public static void SendEvent(string _name, string _param, int _value)
	{
		FirebaseAnalytics.LogEvent(_name, _param, _value);
	}
}
