// The TopMenu scene: notice, version check, registration, stamina, coins, shop, stage select, ranking,
// settings, share panel. Several scripts point at one panel (top_panel, stage_panel, navi): one object each.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void TopMenu()
	{
		Common();
		var cv = Go("Canvas");
		// UI Left sits at x -800, UI Center at 0 and UI Right at 800. TopMenuController receives
		// all three.
		var left = At(Go("UI Left", cv), -800, 0);
		var center = Go("UI Center", cv);
		var right = At(Go("UI Right", cv), 800, 0);
		var mascot = Img("Mascot", cv);

		// header: version, server label, coins, stamina
		var head = Go("Header", cv);
		var ver = Label("VersionLabel", head);
		// GetVersion and GetDB are each given the label they sit on.
		ver.gameObject.AddComponent<GetVersion>().uil = ver;
		var db = Label("ServerLabel", head);
		db.gameObject.AddComponent<GetDB>().uil = db;
		Label("user_coin", head);
		// Stamina starts shown as 0 of 10, with its timer at 0:00.
		Label("stamina_min", head, "0");
		Label("stamina_max", head, "10");
		var stTime = Go("stamina_time_obj", head);
		Label("stamina_time_minute", stTime, "0");
		Label("stamina_time_second", stTime, "00");

		var banner = Go("Banner", cv);
		// The info label's object becomes tm.info_obj.
		var info = Label("Info", banner).gameObject;

		var top = Go("TopPanel", cv);
		Label("StartLabel", Img("BtnStart", top).gameObject, "スタート");
		Label("RankingLabel", Img("BtnRanking", top).gameObject, "ランキング");

		// the stage panel waits off screen at "UI Right"; ToggleStagePanel brings it to "UI Center"
		var stage = At(Go("StagePanel", cv), 800, 0);
		var scroll = Go("Stage Scroll View", stage);
		var list = Go("StageList", scroll);
		// Builds the buttons stage_select1 to stage_select4, each with a label "ステージ1" to "ステージ4".
		for (int i = 1; i <= 4; i++) Label("Label", Img("stage_select" + i, list).gameObject, "ステージ" + i);
		Label("errorMessage", stage);
		var stageUi = Go("StageUI", stage);
		Label("BackLabel", Img("BtnBack", stageUi).gameObject, "もどる");

		var navi = Go("Navi", cv);
		Label("NaviLabel", Img("BtnNaviBack", navi).gameObject, "もどる");
		var snow = Go("SnowPanel", cv);
		var map = Go("MapPanel", cv);
		var help = Go("HelpPanel", cv);

		var footer = Go("Footer", cv);
		var shopBtn = Img("BtnShop", footer).gameObject;
		var configBtn = Img("BtnConfig", footer).gameObject;
		var hintBtn = Img("BtnHint", footer).gameObject;

		var config = Go("Config", cv);
		// Both toggles and their labels are wired to TopMenuController.
		var bgm = Go("BGMToggle", config).AddComponent<Toggle>();
		var bgmLabel = Label("BGMLabel", bgm.gameObject);
		var se = Go("SEToggle", config).AddComponent<Toggle>();
		var seLabel = Label("SELabel", se.gameObject);
		var helpBtn = Img("BtnHelp", config).gameObject;
		var supportBtn = Img("BtnSupport", config).gameObject;

		var debug = Go("DebugPanel", cv);
		// The debug panel holds a stamina InputField that the type command can fill.
		Go("StaminaInput", debug).AddComponent<InputField>();

		// shop: its callback texts are found at Start, then the panels close
		var shop = Go("ShopPanel", cv);
		Label("AdLabel", Img("BtnAd", shop).gameObject, "動画を見てコインを獲得");
		Label("RecoveryLabel", Img("BtnRecovery", shop).gameObject, "コインで体力を全回復");
		var adBack = Go("AdCallBack", shop);
		// The ad and stamina callback panels each hold four labels: a message, a before count, an
		// arrow and an after count.
		foreach (var n in new[] { "ad_callback", "ad_before_coin", "ad_arrow", "ad_after_coin" }) Label(n, adBack);
		var stBack = Go("StaminaCallBack", shop);
		foreach (var n in new[] { "st_callback", "st_before_coin", "st_arrow", "st_after_coin" }) Label(n, stBack);

		// ranking: tabs, one row to copy per entry, the player's own row
		var rank = Go("RankingPanel", cv);
		Label("Label", Img("ranking_all", rank).gameObject, "総合");
		Label("Label", Img("ranking_time", rank).gameObject, "タイム");
		Label("Label", Img("ranking_jump", rank).gameObject, "飛距離");
		var rankView = Go("RankingScrollView", rank);
		var grid = Go("RankingGrid", rankView);
		// This single row is handed to RankingController as ranking_data_obj, the row to copy for
		// each entry.
		var row = Go("RankingData", grid);
		Img("RankingImage", row);
		Label("UserRank", row);
		Label("UserName", row);
		Label("UserScore", row);
		Img("Frame", row);
		var player = Go("PlayerData", rank);
		Label("PlayerName", player);
		Label("PlayerRankNow", player);
		Label("PlayerNextPoint", player);
		var rankBack = Go("RankingCallBack", rank);
		Label("GetMessage", rankBack, "ランキングを取得できませんでした");
		var present = Go("PresentPanel", rank);
		Label("UserId", present);
		Label("UserPass", present);

		// registration: the input, the confirmation, the error panel
		var regist = Go("UserNameRegist", cv);
		var registInput = Go("RegistPanel", regist);
		Label("RegistTitle", registInput, "なまえを入力してください");
		Go("NameInput", registInput).AddComponent<InputField>();
		Label("errorText", registInput);
		var registConfirm = Go("RegistConfirm", regist);
		Label("ConfirmTitle", registConfirm, "この名前で登録しますか？");
		// GetName is the label inside the confirmation panel.
		Label("GetName", registConfirm);
		var registError = Go("RegistError", regist);

		var notice = Go("NoticePanel", cv);
		Label("NoticeTitle", notice);
		Label("MaintenanceText", notice);

		var version = Go("VersionPanel", cv);
		Label("VersionTitle", version);
		Label("VersionCheckText", version);
		Img("VersionIndicator", version);
		Label("OKLabel", Img("VersionOKButton", version).gameObject, "OK");

		var sns = Go("SnsPanel", cv);
		Label("SnsLabel", sns, "シェアする");
		// The tap guard goes to StageSelectController.
		var tapGuard = Img("TapGuard", cv).gameObject;
		var fade = Img("Fade", cv);
		fade.color = new Color(0, 0, 0, 0);
		fade.gameObject.AddComponent<FadeCtrl>();

		// the controllers, one object each (a button calls the one it is wired to); the notice controller
		// starts first, as the others' Start may open its ban notice
		var sn = Go("ServerNotificationController").AddComponent<ServerNotificationController>();
		// The notice controller is given the notice panel and the top panel.
		sn.notice_panel = notice; sn.top_menu_panel = top;

		// Many scripts share one panel object. The same navi, stage and top objects appear in
		// several controllers below.
		var tm = Go("TopMenuController").AddComponent<TopMenuController>();
		tm.miku = mascot.gameObject; tm.navi = navi; tm.top_panel = top; tm.snow_panel = snow;
		tm.ranking_list_panel = rank; tm.map_panel = map; tm.help_panel = help; tm.stage_panel = stage;
		tm.shop_panel = shop; tm.banner = banner; tm.config = config; tm.info_obj = info;
		tm.shop_obj = shopBtn; tm.config_obj = configBtn; tm.hint_obj = hintBtn; tm.debug_obj = debug;
		tm.help_obj = helpBtn; tm.support_obj = supportBtn; tm.left_obj = left; tm.center_obj = center; tm.right_obj = right;
		tm.bgm_toggle_label = bgmLabel; tm.bgm_toggle_obj = bgm; tm.se_toggle_label = seLabel; tm.se_toggle_obj = se;

		// These two controllers get no fields here.
		Go("UserCoinController").AddComponent<UserCoinController>();
		Go("UserStaminaController").AddComponent<UserStaminaController>();

		var sh = Go("ShopController").AddComponent<ShopController>();
		sh.shop_panel = shop; sh.top_panel = top; sh.ad_callback_panel = adBack; sh.stamina_callback_panel = stBack;

		var rc = Go("RankingController").AddComponent<RankingController>();
		// Four frame sprites, three rank sprites and two tab sprites, in that order.
		rc.flame_image = new[] { Art("frame1"), Art("frame2"), Art("frame3"), Art("frame4") };
		rc.rank_image = new[] { Art("rank1"), Art("rank2"), Art("rank3") };
		rc.button_image = new[] { Art("tab_on"), Art("tab_off") };
		rc.navi = navi; rc.stage_panel = stage; rc.ranking_panel = rank; rc.ranking_data_obj = row;
		// The same grid object fills both ranking_grid and ui_grid.
		rc.ranking_grid = grid; rc.ui_grid = grid; rc.player_data_obj = player; rc.scroll_view = rankView;
		rc.call_back_panel = rankBack; rc.present_view = present;

		var ru = Go("RegistUserNameController").AddComponent<RegistUserNameController>();
		// The stage panel goes to this controller too. It is also held by tm, rc and ss.
		ru.user_name_regist = regist; ru.stage_panel = stage; ru.regist_panel = registInput;
		ru.call_back_panel = registConfirm; ru.error_back_panel = registError;

		var vc = Go("VersionCheckController").AddComponent<VersionCheckController>();
		vc.top_panel = top; vc.version_panel = version;

		var ss = Go("StageSelectController").AddComponent<StageSelectController>();
		// The stage panel is also this controller's stage_select_panel. StageUI holds the back
		// button.
		ss.tap_guard = tapGuard; ss.stage_select_panel = stage; ss.stage_ui = stageUi;

		// The share panel goes to SocialController.
		Go("SocialController").AddComponent<SocialController>().sns_panel = sns;
	}
}
