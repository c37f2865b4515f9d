// Stand-in for the analytics service: each event is printed, nothing is sent.
using UnityEngine;

public static class GA
{
	public static class API
	{
		public static class Design
		{
			public static void NewEvent (string eventName) { Debug.Log ("analytics: " + eventName); }
		}

		public static class Business
		{
			public static void NewEvent (string eventName, string currency, int amount) { Debug.Log ("analytics: " + eventName + " " + amount + " " + currency); }
		}
	}
}
