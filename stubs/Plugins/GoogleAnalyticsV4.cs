// Stand-in for the analytics service's component: prints what would be sent.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void DispatchHits() { Engine.Out.WriteLine("Analytics: DispatchHits"); }
	public void StartSession() { Engine.Out.WriteLine("Analytics: StartSession"); }
	public void StopSession() { Engine.Out.WriteLine("Analytics: StopSession"); }
	public void LogScreen(string title) { Engine.Out.WriteLine("Analytics: LogScreen " + title); }
}
