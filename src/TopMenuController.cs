/*
 * Drives the top menu. Each Toggle method flips one panel and sets top_panel, navi and sometimes
 * miku to match, while each Show/Close pair sets a single object. Start fetches the coin count,
 * shows debug tools only in debug builds, syncs the sound toggles with the saved settings and
 * hides the footer until a user_id exists. It then starts three coroutines: the notice banner, a
 * server-time check for the help and support buttons, and a hand-off that opens the shop after a
 * rewarded ad. Sound settings are saved in PlayerPrefs as 1 or 0 and reach the audio through
 * SoundManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TopMenuController : MonoBehaviour {
    public static TopMenuController instance;

    public GameObject miku;
    public GameObject navi;
    public GameObject top_panel;
    public GameObject snow_panel;
	public GameObject ranking_list_panel;
	public GameObject map_panel;
	public GameObject help_panel;
    public GameObject stage_panel;
	public GameObject shop_panel;
    public GameObject banner;
    public GameObject config;
    public GameObject info_obj;
    public GameObject shop_obj;
    public GameObject config_obj;
    public GameObject hint_obj;
    public GameObject debug_obj;
    public GameObject help_obj;
    public GameObject support_obj;
    public GameObject left_obj;
    public GameObject center_obj;
    public GameObject right_obj;
    public Text bgm_toggle_label;
    public Toggle bgm_toggle_obj;
    public Text se_toggle_label;
    public Toggle se_toggle_obj;

    private GameObject ui_left;
    private GameObject ui_center;
    private GameObject ui_right;
	
	void Awake () {
		instance = this;
	}

	void Start () {
		Handheld.StopActivityIndicator ();
		
		UserCoinController.instance.GetCoin ();
		ui_left = GameObject.Find ("UI Left");
        ui_center = GameObject.Find ("UI Center");
        ui_right = GameObject.Find ("UI Right");
		
		if (!Debug.isDebugBuild) {
			CloseDebug ();
		} else {
			ShowDebug();
		}
		
		ClosePanel ();
        StartCoroutine ("OpenBanner");
		
		// A default of -1 marks a setting that was never saved. In that case the channel is
		// switched on and 1 is written.
		int bgm_conf = PlayerPrefs.GetInt ("bgm", -1);
        int se_conf = PlayerPrefs.GetInt ("se", -1);
		
		Debug.Log("bgm: " + bgm_conf);
        Debug.Log("se: " + se_conf);
        
        // ゲーム設定
        // BGM
        if (bgm_conf == 0) {
            if (bgm_toggle_obj != null) {
                bgm_toggle_obj.isOn = false;
            }
            if (bgm_toggle_label != null) {
                // The labels use rich-text color tags, with different colors for off and on.
                bgm_toggle_label.text = "<color=#464646>オフ</color>";
            }
        } else if (bgm_conf == 1) {
            if (bgm_toggle_obj != null) {
                bgm_toggle_obj.isOn = true;
            }
            if (bgm_toggle_label != null) {
                bgm_toggle_label.text = "<color=#231D4A>オン</color>";
            }
        } else {
			SoundManager.Instance.BGMOnOff(true);
            PlayerPrefs.SetInt ("bgm", 1);
            PlayerPrefs.Save ();
		}
        
        // 効果音
        if (se_conf == 0) {
            if (se_toggle_obj != null) {
                se_toggle_obj.isOn = false;
            }
            if (se_toggle_label != null) {
                se_toggle_label.text = "<color=#464646>オフ</color>";
            }
        } else if (se_conf == 1) {
            if (se_toggle_obj != null) {
                se_toggle_obj.isOn = true;
            }
            if (se_toggle_label != null) {
                se_toggle_label.text = "<color=#231D4A>オン</color>";
            }
        } else {
			SoundManager.Instance.SEOnOff(true);
            PlayerPrefs.SetInt ("se", 1);
            PlayerPrefs.Save ();
		}
		
		CloseConfig ();
		
		// The shop, config and hint buttons stay hidden until a user_id has been saved.
		if(PlayerPrefs.GetString("user_id", System.String.Empty) == System.String.Empty){
			CloseFooter();
		} else {
			ShowFooter();
		}

		StartCoroutine (ToggleConfig ());

		StartCoroutine(BridgeWatchAd());
	}
	
	public void ShowPanel() {
        snow_panel.SetActive (true);
		ranking_list_panel.SetActive (true);
		map_panel.SetActive (true);
        stage_panel.SetActive (true);
		help_panel.SetActive(true);
	}

	public void ClosePanel() {
        navi.SetActive (false);
        snow_panel.SetActive (false);
		map_panel.SetActive (false);
		help_panel.SetActive (false);
	}

	public void ToggleTopPanel () {
        if (top_panel.activeSelf) {
            top_panel.SetActive (false);
        } else {
            top_panel.SetActive (true);
        }
    }

    /// <summary>
    /// The snow panel and top panel swap, and navi appears along with the snow panel.
    /// </summary>
    public void ToggleSnowPanel () {
        if (snow_panel.activeSelf) {
            snow_panel.SetActive (false);
            top_panel.SetActive (true);
			navi.SetActive(false);
        } else {
            snow_panel.SetActive (true);
            top_panel.SetActive (false);
			navi.SetActive(true);
        }
    }
	
	/// <summary>
	/// Closing the ranking list brings stage_panel back but leaves navi as it was.
	/// </summary>
	public void ToggleRankingListPanel () {
		if (ranking_list_panel.activeSelf) {
			ranking_list_panel.SetActive (false);
            stage_panel.SetActive (true);
		} else {
			ranking_list_panel.SetActive (true);
			stage_panel.SetActive (false);
			navi.SetActive(true);
		}
		
	}
	
	/// <summary>
	/// The map replaces the snow panel, so closing the map returns to the snow panel.
	/// </summary>
	public void ToggleMapPanel () {
		if (map_panel.activeSelf) {
			map_panel.SetActive (false);
            snow_panel.SetActive (true);
		} else {
			map_panel.SetActive (true);
			snow_panel.SetActive (false);
			navi.SetActive(true);
		}
	}
	
	public void ToggleHelpPanel () {
		if (help_panel.activeSelf) {
			help_panel.SetActive (false);
			top_panel.SetActive(true);
			navi.SetActive (false);
			miku.SetActive(true);
		} else {
			help_panel.SetActive (true);
			top_panel.SetActive(false);
            navi.SetActive(true);
            miku.SetActive(false);
		}
	}
	
	public void ToggleShopPanel () {
		// Whether the shop opens depends on top_panel's state, not on shop_panel's own state.
		if(top_panel.activeSelf){
			top_panel.SetActive (false);
			shop_panel.SetActive (true);
			navi.SetActive (true);
		} else {
			top_panel.SetActive (true);
			shop_panel.SetActive (false);
			navi.SetActive (false);
		}
	}
	
	public void ToggleStagePanel () {
		if(top_panel.activeSelf){
			// With a time of 0, iTween moves the panel immediately. It goes to UI Center's x when
			// opening and back to UI Right's x when closing, and keeps its y.
			iTween.MoveTo(stage_panel, new Vector3(ui_center.transform.position.x, stage_panel.transform.position.y, 0f), 0f);
			top_panel.SetActive (false);
			navi.SetActive (true);
		    miku.SetActive (false);
		} else {
			iTween.MoveTo(stage_panel, new Vector3(ui_right.transform.position.x, stage_panel.transform.position.y, 0f), 0f);
			top_panel.SetActive (true);
			navi.SetActive (false);
		    miku.SetActive (true);
		}
	}
	
	public void ToggleConfigPanel () {
		if(config.activeSelf){
			config.SetActive (false);
			top_panel.SetActive (true);
			navi.SetActive (false);
		} else {
			config.SetActive (true);
			top_panel.SetActive (false);
			navi.SetActive (true);
		}
	}
    
	public void ToggleNavigationPanel () {
		if(navi.activeSelf){
            navi.SetActive (false);
		} else {
			navi.SetActive (true);
		}
	}

    public void ShowTop() {
        top_panel.SetActive(true);
    }

    public void CloseTop() {
        top_panel.SetActive(false);
    }

    public void ShowNavi() {
        navi.SetActive(true);
    }

    public void CloseNavi() {
        navi.SetActive(false);
    }

    public void ShowStage() {
        stage_panel.SetActive (true);
    }

    public void CloseStage() {
        stage_panel.SetActive (false);
    }

    public void ShowShop() {
        shop_panel.SetActive (true);
    }

    public void CloseShop() {
        shop_panel.SetActive (false);
    }

    public void ShowBanner() {
        banner.SetActive (true);
    }

    public void CloseBanner() {
        banner.SetActive (false);
    }

    public void ShowConfig() {
        config.SetActive (true);
    }

    public void CloseConfig() {
        config.SetActive (false);
    }

    public void ShowInfo() {
        info_obj.SetActive (true);
    }

    public void CloseInfo() {
        info_obj.SetActive (false);
    }

    public void ShowDebug() {
        debug_obj.SetActive (true);
    }

    public void CloseDebug() {
        debug_obj.SetActive (false);
    }
    
    public void ShowFooter() {
        shop_obj.SetActive (true);
        config_obj.SetActive (true);
        hint_obj.SetActive (true);
    }

    public void CloseFooter() {
        shop_obj.SetActive (false);
        config_obj.SetActive (false);
        hint_obj.SetActive (false);
    }

    private IEnumerator OpenBanner () {
        string info_url = "http://runner.example/runner_2016/c_notice";
        WWW rs = new WWW (info_url);
        yield return rs;
        // If the notice request fails or returns empty, the announcement endpoint is used instead,
        // and its text keeps any newlines.
        if (rs.error == null && rs.text != string.Empty) {
            Text info_label = info_obj.GetComponentInChildren<Text> ();
            if (info_label != null) {
                // Newlines are stripped so that the notice displays as one line.
                string info = rs.text.Replace("\n", string.Empty);
                info_label.text = info;
            }
        } else {
            string announce_url = "http://runner.example/runner_2016/c_announcement";
            WWW result = new WWW (announce_url);
            yield return result;
            if (result.error == null) {
                Text info_label = info_obj.GetComponentInChildren<Text> ();
                if (info_label != null) {
                    info_label.text = result.text;
                }
            }
        }
    }

    /// <summary>
    /// Called by the BGM toggle. It applies the volume, updates the label and saves 1 or 0
    /// immediately.
    /// </summary>
    public void ToggleBGM(bool status) {
        if (status) {
            SoundManager.Instance.BGMOnOff(true);
            if (bgm_toggle_label != null) {
                bgm_toggle_label.text = "<color=#231D4A>オン</color>";
            }
            PlayerPrefs.SetInt ("bgm", 1);
        } else {
            SoundManager.Instance.BGMOnOff(false);
            if (bgm_toggle_label != null) {
                bgm_toggle_label.text = "<color=#464646>オフ</color>";
            }
            PlayerPrefs.SetInt ("bgm", 0);
        }
        
        PlayerPrefs.Save ();
    }

    public void ToggleSE(bool status) {
        if (status) {
			SoundManager.Instance.SEOnOff(true);
            if (se_toggle_label != null) {
                se_toggle_label.text = "<color=#231D4A>オン</color>";
            }
            PlayerPrefs.SetInt ("se", 1);
        } else {
			SoundManager.Instance.SEOnOff(false);
            if (se_toggle_label != null) {
                se_toggle_label.text = "<color=#464646>オフ</color>";
            }
            PlayerPrefs.SetInt ("se", 0);
        }
        
        PlayerPrefs.Save ();
    }

    public IEnumerator ToggleConfig () {
        string time_url = "http://runner.example/runner_2016/c_server_time";
        WWW result = new WWW(time_url);

        yield return result;
		if (result.error == null) {
            // The server time must match this exact format. Help and support appear once that time
            // reaches the fixed opening time, and they keep their scene state if the request
            // fails.
            System.DateTime now_time = System.DateTime.ParseExact(result.text ,"yyyy-MM-dd HH:mm:ss",null);
            System.DateTime open_time = System.DateTime.ParseExact("2016-01-18 00:00:00", "yyyy-MM-dd HH:mm:ss", null);

            if (open_time <= now_time) {
                help_obj.SetActive(true);
                support_obj.SetActive(true);
            } else {
                help_obj.SetActive(false);
                support_obj.SetActive(false);
            }
		}
	}
	
	private IEnumerator BridgeWatchAd() {
        // A missing key reads as 0, so this does nothing unless the flag was saved as 1.
        bool watchAdFlg = PlayerPrefs.GetInt("watchAdFlg") == 1;
		if(watchAdFlg) {
			// Each yield waits one frame, so closing the panels, clearing the flag and opening the
			// shop happen on separate frames after Start.
			yield return 0;
			ClosePanel();
			CloseConfig();
            yield return 0;
            PlayerPrefs.SetInt("watchAdFlg", 0);
            PlayerPrefs.Save();
			yield return 0;
            // This opens the shop only if top_panel is active at that moment, because
            // ToggleShopPanel branches on it.
            ToggleShopPanel();
		}
	}
}
