/*
 * Publishes the last instance that ran Awake through a static field, so other scripts can log
 * screen names. Awake sends queued hits, Start and OnDestroy open and close a session, and every
 * call is skipped when no GoogleAnalyticsV4 is assigned.
 */
using UnityEngine;

public class GoogleAnalyticsController : MonoBehaviour
{

	public GoogleAnalyticsV4	googleAnalytics;

	public static  GoogleAnalyticsController instance;
	void Awake(){
		instance = this;
		if( googleAnalytics != null ){
			googleAnalytics.DispatchHits();
		}
	}

	void Start(){
		if( googleAnalytics != null ){
			googleAnalytics.StartSession();
		}
	}


	void Update () {

	}

	void OnDestroy()
	{
		if( googleAnalytics != null ){
			googleAnalytics.StopSession();
		}
	}

	public void SendScreen(string screen){
		if( googleAnalytics != null ){
			googleAnalytics.LogScreen(screen) ;
		}
	}
}
