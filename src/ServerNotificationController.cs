/*
 * Drives the start-up notice panel: Start shows the connection status, then either shows the ban
 * notice when the stored ban flag is 1 or polls the announcement endpoint every 5 seconds. Each
 * poll reads maintenance_flag; a value of 1 keeps polling and shows the maintenance text with the
 * top menu hidden, while anything else clears the flag, hides the notice and stops further
 * requests.
 */
using UnityEngine;
using System.Collections;
using System;

using System.Collections.Generic;

using UnityEngine.UI;

public class ServerNotificationController : MonoBehaviour
{

	/// <summary>
	/// Set in Awake so other scripts can reach the most recently awakened controller.
	/// </summary>
	public static ServerNotificationController instance;

	public GameObject notice_panel;
    public GameObject top_menu_panel;

	Text notice_title;
	Text maintenance_text;

	internal bool maintenance { get; set; }

    bool connection_state;

	void Awake()
	{
        connection_state = false;
		instance = this;
		// Starts true so the first poll actually sends a request.
		maintenance = true;
	}

	// Use this for initialization
	void Start()
	{
		notice_title = GameObject.Find("NoticeTitle").GetComponent<Text>();
		maintenance_text = GameObject.Find("MaintenanceText").GetComponent<Text>();

        HttpConnector connector = new HttpConnector();
        connection_state = connector.GetNetworkReachability();

        if (connection_state)
        {
            notice_title.text = "通信中・・・";
            maintenance_text.text = string.Empty;
        }
        else
        {
            notice_title.text = "通信エラーが発生しました";
            maintenance_text.text = string.Empty;
        }

        if (PlayerPrefs.GetInt("ban_user", 0) == 1)
        {
            OpenBanPanel();
        }else{
            // The first call runs at once, then every 5 s for the object's lifetime; once
            // maintenance is false, each call returns without a request.
            InvokeRepeating("doServerNotification", 0, 5f);
        }

        RegistUserNameController.instance.DoCheckRegistUserName();

	}

	void doServerNotification()
	{

		if (maintenance)
		{
			MyDebug.Log("maintenance true");
		}
		else
		{
			MyDebug.Log("maintenance false");
		}

		if (!maintenance) { return; }

		StartCoroutine("CheckServerNotification");
	}

	IEnumerator CheckServerNotification()
	{
		string url = "http://runner.example/runner_2016/c_announcement";
		MyDebug.Log("url: " + url);

		WWW result = new WWW(url);
		MyDebug.Log("result: " + result);
		MyDebug.Log("result error: " + result.error);

		yield return result;

		// On a network error nothing changes and maintenance stays true, so the next poll retries.
		if (result.error == null)
		{
			try
			{
				JSONObject json = new JSONObject(result.text, -2, false, false);
				MyDebug.Log("json: " + json);
				MyDebug.Log("json.Count: " + json.Count);

				if (json.Count != -1)
				{
					//メンテナンス中かどうか
					if (json[0].GetField("maintenance_flag").n == 1)
					{
						//必要
						MyDebug.Log("GetField is 1");
						maintenance = true;

						notice_title.text = "おしらせ";
						maintenance_text.text = json[0].GetField("maintenance_text").str;
                        top_menu_panel.SetActive(false);
					}
					else
					{
						//不要
						MyDebug.Log("GetField not 1");
						maintenance = false;
						notice_panel.SetActive(false);
					}
				}
				else
				{
					MyDebug.Log("json is null");
					maintenance = false;
					notice_panel.SetActive(false);
				}

			}
			catch (UnityException e)
			{
				MyDebug.Log("UnityException");
				MyDebug.Log(e);

				maintenance = false;
				notice_panel.SetActive(false);
				Application.LoadLevel("TopMenu");
			}

		}
	}

	public void OpenNoticePanel()
	{
		notice_panel.SetActive(true);
		notice_title.text = "サーバーエラー";
		maintenance_text.text = "通信エラーが発生しました";
	}

	public void OpenBanPanel()
	{
        top_menu_panel.SetActive(false);
		notice_panel.SetActive(true);
		notice_title.text = "サーバーエラー";
		maintenance_text.text = "不正なアカウントです";
	}

}
