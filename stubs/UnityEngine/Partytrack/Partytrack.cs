// Stand-in for the Partytrack ad-tracking plug-in (not Partytrack): nothing is tracked, each call is printed.
using UnityEngine;

public class Partytrack
{
	public static void start(int appId, string appKey) { Debug.Log("Partytrack: start " + appId); }
	public static void sendEvent(int eventId) { Debug.Log("Partytrack: event " + eventId); }
}
