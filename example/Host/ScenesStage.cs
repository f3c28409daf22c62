// A stage scene (sc1..sc4; the scripts read the stage number off the scene name): the course from the
// start to the goal along x, its pickups and hazards, the camera, and both HUDs (CanvasGameUI, Canvas).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Stage(int number)
	{
		Common();
		// Every coin gets this controller. It sits under a GS root.
		var gsc = Go("GameSystemController", Go("GS")).AddComponent<GameSystemController>();

		// the player at the start: the run goes right, over terrain at y 0
		var player = At(Go("PlayerTop"), 0, 2);
		player.tag = "Player";
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<CircleCollider2D>();
		player.AddComponent<PlayerCtrlNew>();
		// triCheck is given the head as gameobjTop. The head sits 1 unit above the player and
		// carries a trigger box and RevCheck.
		var tri = player.AddComponent<triCheck>();
		var head = At(Go("PlayerHead", player), 0, 1);
		head.AddComponent<RevCheck>();
		head.AddComponent<BoxCollider2D>().isTrigger = true;
		tri.gameobjTop = head;
		// the height sensor rides with the player: it measures down to the terrain and zooms the camera
		var kyori = Go("Kyori", player).AddComponent<bgKyori>();
		kyori.PlayTopObj = player;
		// The snow spray particles are a child of the sensor.
		kyori.parSys = Go("SnowSpray", kyori.gameObject).AddComponent<ParticleSystem>();

		// The rig starts 8 units ahead of the player's x and 4 units above it.
		var rig = At(Go("CameraRig"), 8, 6, -15);
		rig.AddComponent<targetMove>();
		var yure = Go("YureCam", rig);
		// The camera sits on YureCam, a child of the rig. bgKyori zooms this same camera, and
		// camVib shakes its object.
		kyori.mainCam = yure.AddComponent<Camera>();
		var vib = yure.AddComponent<camVib>();
		// Sets the shake's duration and its largest x and y offsets.
		vib.vibTimeMax = 0.3f; vib.vibXmax = 0.3f; vib.vibYmax = 0.3f;

		// The terrain is centred at x 60 and is 140 wide, so it spans x -10 to 130. That covers
		// the start at 0 and the goal at 110.
		var terrain = At(Go("terrain"), 60, 0);
		terrain.tag = "terrainTag";
		terrain.layer = LayerMask.NameToLayer("Terrain2D");
		terrain.AddComponent<BoxCollider2D>();
		Size(terrain, 140, 1);
		// A trigger tagged Groundt sits 20 units below the terrain to catch a fall.
		var dead = At(Go("DeadZone"), 60, -20);
		dead.tag = "Groundt";
		dead.AddComponent<BoxCollider2D>().isTrigger = true;

		var all = Go("CheckPointAll");
		// Four checkpoints, with chknum 0 to 3, sit at x 20, 40, 60 and 80. The goal comes after
		// them at x 110.
		for (int i = 0; i < 4; i++)
		{
			var cp = At(Go("checkPoint" + i, all), 20 * (i + 1), 1);
			cp.tag = "CheckPointTag";
			cp.AddComponent<BoxCollider2D>().isTrigger = true;
			cp.AddComponent<chkPointCtrl>().chknum = i;
		}
		var goal = At(Go("goalPointP", all), 110, 1);
		goal.tag = "GoalTag";
		goal.AddComponent<BoxCollider2D>().isTrigger = true;

		var coins = Go("Coins");
		// Bronze, silver and gold coins sit at x 10, 12 and 14. Their kind numbers are 0, 1 and 2.
		Coin("coinBronze", coins, 10, gsc, 0);
		Coin("coinSilver", coins, 12, gsc, 1);
		Coin("coinGold", coins, 14, gsc, 2);
		// Coins placed in the group use positions relative to it. coin1 is placed at local (0, 2),
		// which puts it at world (30, 4), and coin2 at (31, 4).
		var group = At(Go("coinGroup"), 30, 2);
		group.AddComponent<childChk>();
		Coin("coin1", group, 0, gsc, 0);
		Coin("coin2", group, 1, gsc, 1);

		// The magnet, negi and daruma are trigger pickups at x 25, 35 and 45, all at y 2.
		var magnet = Pickup("magnet", 25);
		// Each pickup's effect is a prefab template, not an object in the scene.
		magnet.AddComponent<magSet>().eff = Prefab("magnetEff");
		var negi = Pickup("negi", 35);
		negi.AddComponent<negiSet>().eff = Prefab("negiEff");
		// The daruma and the yukidama share one snowball prefab.
		var snowball = Prefab("darumaPar");
		var daruma = Pickup("daruma", 45);
		daruma.AddComponent<darumaCtrl>().darumaPar = snowball;
		// checkang stands 5 units before the daruma and holds a reference to it.
		At(Go("checkang"), 40, 4).AddComponent<checkang>().darumaObj = daruma;
		var turara = At(Go("turara"), 55, 6);
		turara.AddComponent<BoxCollider2D>().isTrigger = true;
		// The icicle's body is kinematic. Its trigger box is what reports contacts.
		turara.AddComponent<Rigidbody2D>().isKinematic = true;
		var tc = turara.AddComponent<turaraCtrl>();
		tc.tuanm = turara.AddComponent<Animator>();
		// ON_DIST is 5 units.
		tc.ON_DIST = 5f;
		tc.turaraPar = Prefab("turaraPar");
		// The snowball has a solid collider and a body. A "hit" against the player therefore also
		// sends OnCollisionEnter2D.
		var yuki = At(Go("yukidama"), 70, 3);
		yuki.AddComponent<CircleCollider2D>();
		yuki.AddComponent<Rigidbody2D>();
		var yc = yuki.AddComponent<yukiDamaCtrl>();
		yc.darumaPar = snowball;
		yc.distance = 5f;

		// Both HUDs are separate roots: CanvasGameUI first, then Canvas.
		GameUI();
		OldHud();
	}

	// CanvasGameUI: the HUD, the dialogs (closed at scale 0) and the result, driven by UIController.
	static void GameUI()
	{
		var ui = Go("CanvasGameUI");
		var time = Go("TimeContainer", ui);
		// The time digits start at "00" and the coin counters at "0000".
		foreach (var n in new[] { "Minute", "Second", "MiriSecond" }) Label(n, time, "00");
		var coin = Go("CoinContainer", ui);
		foreach (var n in new[] { "LabelCoinGold", "LabelCoinSilver", "LabelCoinBronze" }) Label(n, coin, "0000");
		Label("Distance", Go("DistanceContainer", ui), "000.00");
		var lives = Go("LifeContainer", ui);
		// UIController receives these three life images in order.
		var life = new[] { Img("Life0", lives).gameObject, Img("Life1", lives).gameObject, Img("Life2", lives).gameObject };
		// Each push image is a child of its button.
		Img("BtnDashPush", Img("BtnDash", ui).gameObject);
		Img("BtnJumpPush", Img("BtnJump", ui).gameObject);
		Img("BtnPause", ui);
		Img("BtnHome", ui).gameObject.AddComponent<LoadTitle>();
		var dash = Go("DashBar", ui);
		dash.AddComponent<Slider>();
		Img("Fill", Go("DashBarGauge", dash));
		var mapBar = Go("MapBar", ui);
		mapBar.AddComponent<Slider>();
		var mapFrame = Img("MapBarFrame", mapBar);
		Size(mapFrame.gameObject, 300, 20);
		Img("MapBarStar", mapFrame.gameObject);
		Label("TextCountDownStart", Go("CountDownStart", ui));
		var restart = Go("CountDownReStart", ui);
		foreach (var n in new[] { "LabelReStart", "TextCountDownReStartSecond", "TextCountDownReStartMiriSecond" }) Label(n, restart);
		var over = Go("GameOver", ui);
		Img("GameOverBackground", over);
		// Builds eight labels, one letter each: LabelGameOver0 is "G" and LabelGameOver7 is "R".
		for (int i = 0; i < 8; i++) Label("LabelGameOver" + i, over, "GAMEOVER".Substring(i, 1));

		var dc = Go("DialogContainer", ui);
		Img("DialogBackground", dc);
		// The pause label is empty. Its two buttons are "give up" and "cancel".
		Dialog(dc, "PauseDialog", "LabelPause", "", "BtnGiveUp", "やめる", "BtnGiveUpCancel", "つづける");
		Dialog(dc, "ErrorNetworkDialog", "Label", "通信エラーが発生しました", "BtnRetry", "リトライ", "BtnMenu", "メニューへ");
		Dialog(dc, "ErrorAccessDialog", "Label", "通信状態が不安定です", "BtnRetry", "リトライ", "BtnMenu", "メニューへ");
		// This dialog and the next three have only a menu button.
		Dialog(dc, "ErrorCheatDialog", "LabelErrorCheat", "", "BtnMenu", "メニューへ");
		Dialog(dc, "MaintenanceDialog", "Label", "メンテナンス中です", "BtnMenu", "メニューへ");
		Dialog(dc, "StaminaZeroDialog", "Label", "スタミナがありません", "BtnMenu", "メニューへ");
		Dialog(dc, "GameOverDialog", "Label", "ゲームオーバー", "BtnGameOverRetry", "リトライ", "BtnGameOverMenu", "メニューへ");

		var uc = ui.AddComponent<UIController>();
		ui.AddComponent<SeSet>();
		ui.AddComponent<HttpConnector>();
		uc.Life = life;
		// The dialog pop and each result or game-over step are measured in frames, and all are
		// kept small here.
		uc.dialogPopFrame = 5;
		uc.resultDispWaitFrame = 3;
		uc.resultCalcWaitFrame = 3;
		uc.resultStampWaitFrame = 3;
		uc.gameoverTextDispWaitFrame = 3;
		uc.gameoverDialogDispWaitFrame = 3;
		// Result builds its objects inside the dialog container and writes them onto the
		// controller's fields.
		Result(uc, dc);

		// The fade image is the last child of the container and starts fully transparent black.
		var fade = Img("Fade", dc);
		fade.color = new Color(0, 0, 0, 0);
		fade.gameObject.AddComponent<FadeCtrl>();
	}

	// The result: a header, then one row each for time, distance, coins, life, totals and the three ranks.
	static void Result(UIController u, GameObject dc)
	{
		u.result_meta_header = Img("ResultMetaHeader", dc);
		// The dummy dialog is built at scale 0.
		u.result_dialog_dummy = Img("ResultDialogDummy", dc, 0);
		// d is the result dialog's object. Every row below is built under it.
		var d = (u.result_dialog = Img("ResultDialog", dc)).gameObject;
		u.result_header_container = Go("Header", d);
		u.result_title_text = Label("Title", u.result_header_container);

		u.result_clear_time_label = Label("LabelClearTime", d, "クリアタイム");
		u.result_clear_time_container = Go("ClearTime", d);
		u.result_minute_text = Label("Minute", u.result_clear_time_container, "00");
		u.result_second_text = Label("Second", u.result_clear_time_container, "00");
		u.result_mirisecond_text = Label("MiriSecond", u.result_clear_time_container, "00");
		// Value creates a box named after the row, holding a "Value" label that starts at "0". The
		// box is returned through out and the label as the result.
		u.result_clear_time_score_text = Value(d, "ClearTimeScore", out u.result_clear_time_score_container);
		u.result_clear_time_new_label = New(d, "ClearTimeNew");

		u.result_distance_label = Label("LabelDistance", d, "飛距離");
		u.result_distance_text = Value(d, "Distance", out u.result_distance_container);
		u.result_distance_score_text = Value(d, "DistanceScore", out u.result_distance_score_container);
		u.result_distance_new_label = New(d, "DistanceNew");

		// Coin and life rows use an image with a caption label instead of a plain Text.
		u.result_coin_gold_label = ImageLabel(d, "LabelCoinGold", "金コイン");
		u.result_coin_gold_text = Value(d, "CoinGold", out u.result_coin_gold_container);
		u.result_coin_gold_score_text = Value(d, "CoinGoldScore", out u.result_coin_gold_score_container);
		u.result_coin_gold_new_label = New(d, "CoinGoldNew");
		u.result_coin_silver_label = ImageLabel(d, "LabelCoinSilver", "銀コイン");
		u.result_coin_silver_text = Value(d, "CoinSilver", out u.result_coin_silver_container);
		u.result_coin_silver_score_text = Value(d, "CoinSilverScore", out u.result_coin_silver_score_container);
		u.result_coin_silver_new_label = New(d, "CoinSilverNew");
		u.result_coin_bronze_label = ImageLabel(d, "LabelCoinBronze", "銅コイン");
		u.result_coin_bronze_text = Value(d, "CoinBronze", out u.result_coin_bronze_container);
		u.result_coin_bronze_score_text = Value(d, "CoinBronzeScore", out u.result_coin_bronze_score_container);
		u.result_coin_bronze_new_label = New(d, "CoinBronzeNew");
		u.result_life_label = ImageLabel(d, "LabelLife", "ライフ");
		u.result_life_text = Value(d, "Life", out u.result_life_container);
		u.result_life_score_text = Value(d, "LifeScore", out u.result_life_score_container);
		u.result_life_new_label = New(d, "LifeNew");

		u.result_dialog_middle_border = Img("MiddleBorder", d);
		u.result_total_score_label = Label("LabelTotalScore", d, "合計スコア");
		u.result_total_score_text = Value(d, "TotalScore", out u.result_total_score_container);
		u.result_total_score_new_label = New(d, "TotalScoreNew");
		u.result_get_coin_label = Label("LabelGetCoin", d, "獲得コイン");
		// The coin row has one value only, with no score column.
		u.result_get_coin_score_text = Value(d, "GetCoin", out u.result_get_coin_container);
		u.result_get_coin_new_label = New(d, "GetCoinNew");

		u.result_dialog_bottom_border = Img("BottomBorder", d);
		u.result_total_ranking_label = Label("LabelTotalRanking", d, "総合ランキング");
		u.result_total_ranking_text = Value(d, "TotalRanking", out u.result_total_ranking_container);
		u.result_total_ranking_new_label = New(d, "TotalRankingNew");
		u.result_time_ranking_label = Label("LabelTimeRanking", d, "タイムランキング");
		u.result_time_ranking_text = Value(d, "TimeRanking", out u.result_time_ranking_container);
		u.result_time_ranking_new_label = New(d, "TimeRankingNew");
		u.result_distance_ranking_label = Label("LabelDistanceRanking", d, "飛距離ランキング");
		u.result_distance_ranking_text = Value(d, "DistanceRanking", out u.result_distance_ranking_container);
		u.result_distance_ranking_new_label = New(d, "DistanceRankingNew");

		u.result_img_logo = Img("Logo", d);
		u.result_img_miku = Img("ResultMascot", d);
		u.social_button_container = Go("SocialButtons", d);
		Label("Label", Img("BtnShare", u.social_button_container).gameObject, "シェア");
		u.result_footer_container = Go("Footer", d);
		u.result_watch_ad_button = Img("BtnWatchAd", u.result_footer_container);
		Label("Label", u.result_watch_ad_button.gameObject, "動画を見る");
		u.result_retry_button = Img("BtnRetry", u.result_footer_container);
		Label("Label", u.result_retry_button.gameObject, "リトライ");
		u.result_menu_button = Img("BtnMenu", u.result_footer_container);
		Label("Label", u.result_menu_button.gameObject, "メニューへ");
	}

	// Canvas: the older HUD, its texts found by /Canvas/... paths, a speed slider and the coin count.
	static void OldHud()
	{
		var cv = Go("Canvas");
		Go("SpeedSlider", cv).AddComponent<Slider>();
		foreach (var n in new[] { "TimerMinText", "TimerSecText", "TimerMisText", "StartCntText", "ResetText", "ResCntText", "JumpDistText" }) Label(n, cv);
		var cs = cv.AddComponent<coinSet>();
		cs.coinText = Label("CoinText", cv, "0");
		cs.rcoinText = Label("RCoinText", cv, "0");
		var gc = cv.AddComponent<gameCanvasCtrl>();
		gc.returnButton = Img("ReturnButton", cv).gameObject;
	}

	// A dialog closed at scale 0, with its label and buttons (name, caption pairs).
	static void Dialog(GameObject parent, string name, string label, string text, params string[] buttons)
	{
		// The dialog root is an image at scale 0, which Screen treats as closed.
		var d = Img(name, parent, 0).gameObject;
		Label(label, d, text);
		// Buttons come in name and caption pairs. Each button gets a child label named "Label"
		// with the caption. An odd final name is skipped.
		for (int i = 0; i + 1 < buttons.Length; i += 2) Label("Label", Img(buttons[i], d).gameObject, buttons[i + 1]);
	}

	static Text Value(GameObject parent, string name, out GameObject box)
	{
		box = Go(name, parent);
		return Label("Value", box, "0");
	}

	/// <summary>
	/// The "NEW!" marker is a Text named after the row.
	/// </summary>
	static GameObject New(GameObject parent, string name) => Label(name, parent, "NEW!").gameObject;

	static Image ImageLabel(GameObject parent, string name, string caption)
	{
		var i = Img(name, parent);
		Label("Label", i.gameObject, caption);
		return i;
	}

	// A coin of a kind (0 bronze, 1 silver, 2 gold).
	static void Coin(string name, GameObject parent, float x, GameSystemController gsc, int kind)
	{
		// Places the coin at local (x, 2) under its parent.
		var c = At(Go(name, parent), x, 2);
		c.AddComponent<CircleCollider2D>().isTrigger = true;
		var cc = c.AddComponent<coinCtrl>();
		cc.gsCtrl = gsc;
		// coinKind follows the Coin comment: 0 bronze, 1 silver, 2 gold.
		cc.coinKind = kind;
	}

	static GameObject Pickup(string name, float x)
	{
		// A pickup is a root object at (x, 2) with a trigger circle. The caller adds its script.
		var p = At(Go(name), x, 2);
		p.AddComponent<CircleCollider2D>().isTrigger = true;
		return p;
	}

	// A prefab the scripts Instantiate: out of the scene, a template.
	static GameObject Prefab(string name)
	{
		var p = new GameObject(name);
		// Each template carries a ParticleSystem.
		p.AddComponent<ParticleSystem>();
		Engine.MakeAsset(p);
		return p;
	}
}
