/*
 * Shows and hides the sharing panel, which starts hidden, and shares a fixed message and link
 * through SocialConnector.Share.
 */
using UnityEngine;

public class SocialController : MonoBehaviour {
    public GameObject sns_panel;

    public string message;
    public string url;

    void Start () {
	    ClosePanel ();
	}
		
	public void DoShare() {
		SocialConnector.Share ("test", "http://google.com");
	}

	public void OnTwitter() {
	}

	public void OnFacebook() {
	}

	public void OnLine() {
	}

	public void OpenPanel() {
		sns_panel.SetActive(true);
	}
	
	public void ClosePanel() {
		sns_panel.SetActive(false);
	}
}
