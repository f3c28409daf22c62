// Every job of the TopMenu scene, run as a player would against the server stand-in, first of all a first launch:
// it shows the registration panel and hides the top panel.
using UnityEngine;
using UnityEngine.UI;

public class TopMenuTests
{
	// Checks each named object's own active flag; a trailing '!' means it must be off.
	static void Expect(string spec)
	{
		foreach (var w in spec.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			Assert.True(Game.Obj(w.TrimEnd('!')).activeSelf == !w.EndsWith("!"), w);
	}

	// From TopMenu: loads the stage, plays past the start count and `wait` frames more, flies `flight` across,
	// touches the coins named, the four checkpoints and the goal, and waits for the result.
	static void ClearStage(Game g, string stage, int wait, string flight, params string[] coins)
	{
		// frames 200 passes GO; the extra wait lengthens the clear time, and the move to x flight
		// at height 8 sets the flying distance.
		g.Run($"call StageSelectController LoadGame {stage}\nframes 200\nframes {wait}\nmove PlayerTop {flight} 8\nframes 1");
		foreach (var c in coins) g.Run("hit PlayerTop " + c);
		// All four checkpoints come before the goal, and 60 frames are left for the result.
		g.Run("hit PlayerTop checkPoint0\nhit PlayerTop checkPoint1\nhit PlayerTop checkPoint2\nhit PlayerTop checkPoint3\nhit PlayerTop goalPointP\nframes 60");
	}

	[Fact]
	public void FirstLaunchShowsTheRegistrationWithTheTopPanelAndFooterHidden()
	{
		// The first frame shows the connecting notice; four frames on, the first launch shows only
		// the registration.
		using var g = new Game().Run("scene TopMenu\nframes 1");
		Assert.Equal("通信中・・・", Game.Text("NoticeTitle"));
		Expect("NoticePanel");
		g.Run("frames 4");
		Expect("NoticePanel! UserNameRegist TopPanel! BtnShop! BtnConfig! BtnHint! VersionPanel!");
		// The version label reads Ver1.2.0, and the version panel stays off because the server's
		// version is no newer.
		Assert.Equal("Ver1.2.0", Game.Text("VersionLabel"));
		Assert.Contains("Analytics: LogScreen UnityAds", g.Log.ToString());	// the coins came back from the server
		Assert.Equal("0", Game.Text("user_coin"));
	}

	[Fact]
	public void ANewerServerVersionAsksForTheUpdateAndOpensTheStore()
	{
		// false makes a non-development build; a server version of 1.3.0 shows the update panel
		// with its OK button and no indicator.
		using var g = new Game(false, "--version", "1.3.0").Run("scene TopMenu\nframes 5");
		Expect("VersionPanel VersionOKButton VersionIndicator! TopPanel!");
		Assert.Equal("アップデート", Game.Text("VersionTitle"));
		Assert.Contains("ストアよりアプリのアップデート", Game.Text("VersionCheckText"));
		// GoStore opens the app's store page through OpenURL.
		g.Run("call VersionCheckController GoStore");
		Assert.Contains("OpenURL: market://details?id=", g.Log.ToString());
	}

	[Fact]
	public void MaintenanceKeepsTheNoticeAndPollsEveryFiveSecondsAndNoNetworkSaysSo()
	{
		using (var g = new Game(true, "--maintenance", "ただいまメンテナンス中").Register())
		{
			// Under maintenance the notice shows the server's text and the top panel stays hidden,
			// yet the coin count still arrives.
			Assert.Equal("おしらせ", Game.Text("NoticeTitle"));
			Assert.Equal("ただいまメンテナンス中", Game.Text("MaintenanceText"));
			Expect("NoticePanel TopPanel! VersionPanel!");
			Assert.Equal("0", Game.Text("user_coin"));	// the coins still come from the server
			// Counts the announcement requests written to the log.
			int Polls() => g.Log.ToString().Split("url: http://runner.example/runner_2016/c_announcement").Length - 1;
			int before = Polls();
			// 300 frames, five seconds, bring exactly one more request.
			g.Run("frames 300");
			Assert.Equal(before + 1, Polls());
		}
		using (var g = new Game().Run("network off\nscene TopMenu\nframes 3"))
		{
			// With no network the notice reads the communication error.
			Assert.Equal("通信エラーが発生しました", Game.Text("NoticeTitle"));
			Expect("NoticePanel");
		}
	}

	[Fact]
	public void RegistrationChecksTheNameRegistersItAndReloadsOnARefusal()
	{
		// 雪 is a kanji, so the check shows the bad-character error and the input panel stays.
		using var g = new Game().Run("scene TopMenu\nframes 2\ntype NameInput 雪\ncall RegistUserNameController CheckUserName");
		Assert.Equal("使えない文字が入力されています", Game.Text("errorText"));
		Expect("RegistPanel RegistConfirm!");
		// Submitting the refused name sends nothing, so no user_id is stored.
		g.Run("call RegistUserNameController SubmitUserName\nframes 2");	// a bad name is never sent
		Assert.Equal("", PlayerPrefs.GetString("user_id"));
		// A valid name moves to the confirm panel, which shows the name.
		g.Run("type NameInput ユキ2016\ncall RegistUserNameController CheckUserName");
		Expect("RegistPanel! RegistConfirm");
		Assert.Equal("ユキ2016", Game.Text("GetName"));

		// no answer from the server: the error notice, then TopMenu again a second later
		var before = Game.Obj("TopMenuController");
		// With no network the submit shows a server error with the communication text; a second
		// later TopMenu is loaded again with a new TopMenuController, and there is still no id.
		g.Run("network off\ncall RegistUserNameController SubmitUserName\nframes 2");
		Assert.Equal("サーバーエラー", Game.Text("NoticeTitle"));
		Assert.Equal("通信エラーが発生しました", Game.Text("MaintenanceText"));
		g.Run("network on\nframes 60");
		Assert.NotSame(before, Game.Obj("TopMenuController"));
		Assert.Equal("", PlayerPrefs.GetString("user_id"));

		// After the reload the name is typed again, and the stored id is 1001 followed by ten
		// lowercase letters or digits.
		g.Run("frames 3\ntype NameInput ユキ2016\ncall RegistUserNameController SubmitUserName\nframes 5");
		Assert.Matches("^1001[a-z0-9]{10}$", PlayerPrefs.GetString("user_id"));
		// Registration hides its panel and shows the top panel and footer, with a full stamina of
		// 10 and 0 coins.
		Expect("UserNameRegist! TopPanel BtnShop BtnConfig BtnHint");
		Assert.Equal("10", Game.Text("stamina_min"));
		Assert.Equal("0", Game.Text("user_coin"));
	}

	[Fact]
	public void StaminaBelowTenCountsDownToTheNextRecoveryAndHidesAtTen()
	{
		using var g = new Game(true).Register();
		Assert.Equal("10", Game.Text("stamina_min"));
		// At the full 10 the recovery timer is hidden.
		Expect("stamina_time_obj!");
		// The debug setter sets stamina to 3, and the resume call OnApplicationPause 0 reads it
		// again.
		g.Run("type StaminaInput 3\ncall UserStaminaController SetUserStaminaDebug\nframes 2\ncall UserStaminaController OnApplicationPause 0\nframes 3");
		Assert.Equal("3", Game.Text("stamina_min"));
		Expect("stamina_time_obj");
		// The next recovery shows 4 minutes and between 57 and 59 seconds.
		Assert.Equal("4", Game.Text("stamina_time_minute"));
		int s = int.Parse(Game.Text("stamina_time_second"));
		Assert.InRange(s, 57, 59);
		g.Run("frames 60");
		// 60 frames take one second off, wrapping 0 to 59: (s + 59) % 60.
		Assert.Equal((s + 59) % 60, int.Parse(Game.Text("stamina_time_second")));
	}

	[Fact]
	public void TheShopGivesCoinsForAFinishedAdAndSpendsThemOnStamina()
	{
		using var g = new Game(true).Register();
		// At full stamina the recovery is refused with its own message.
		g.Run("call ShopController DoRecoveryStamina\nframes 3");
		Assert.Equal("体力が最大値のため回復できません", Game.Text("st_callback"));
		// At 3 stamina with no coins, the recovery fails with the general message.
		g.Run("type StaminaInput 3\ncall UserStaminaController SetUserStaminaDebug\nframes 2\ncall ShopController DoRecoveryStamina\nframes 3");
		Assert.Equal("体力を回復できませんでした", Game.Text("st_callback"));

		// Skipped and failed ads give no coins and leave AdCallBack hidden.
		g.Run("ad skipped\ncall ShopController ShowAdvertisement\nframes 3\nad failed\ncall ShopController ShowAdvertisement\nframes 3");
		Assert.Equal("0", Game.Text("user_coin"));
		Expect("AdCallBack!");
		// A finished ad gives 1000 coins and shows the counts before and after.
		g.Run("ad finished\ncall ShopController ShowAdvertisement\nframes 3");
		Assert.Equal("1000", Game.Text("user_coin"));
		Assert.Equal(("コインを獲得しました！", "0コイン", "1000コイン"), (Game.Text("ad_callback"), Game.Text("ad_before_coin"), Game.Text("ad_after_coin")));
		// A second ad straight after is refused, and the coins stay at 1000.
		g.Run("call ShopController ShowAdvertisement\nframes 3");
		Assert.Equal("しばらく時間をおいて再度おためし下さい", Game.Text("ad_callback"));
		Assert.Equal("1000", Game.Text("user_coin"));

		// Full recovery spends all 1000 coins and brings stamina back to 10.
		g.Run("call ShopController DoRecoveryStamina\nframes 3");
		Assert.Equal(("体力を全回復しました", "1000コイン", "0コイン"), (Game.Text("st_callback"), Game.Text("st_before_coin"), Game.Text("st_after_coin")));
		g.Run("call UserStaminaController GetStamina\nframes 2");
		Assert.Equal("10", Game.Text("stamina_min"));
	}

	[Fact]
	public void StageSelectUsesStaminaToLoadTheStageAndOpensThePanelWithoutIt()
	{
		using var g = new Game(true).Register();
		// Loading stage 2 opens sc2, stores stg_type 2 and takes one stamina, 10 → 9.
		g.Run("call StageSelectController LoadGame 2\nframes 3");
		Assert.Equal("sc2", Application.loadedLevelName);
		Assert.Equal("2", PlayerPrefs.GetString("stg_type"));
		g.Run("scene TopMenu\nframes 5");
		Assert.Equal("9", Game.Text("stamina_min"));

		// replay: fades out and loads the stored stage
		var fade = Game.Get<FadeCtrl>("Fade");
		// With stamina, OpenStagePanel hides StageUI, fades and replays the stored stage, sc2.
		g.Run("call StageSelectController OpenStagePanel");
		Expect("StageUI!");
		g.Run("frames 2");
		Assert.True(fade.fadealpha > 0);
		Assert.Equal("sc2", Application.loadedLevelName);

		// no stamina: nothing is used or loaded, the stage panel opens instead
		g.Run("scene TopMenu\nframes 3\ntype StaminaInput 0\ncall UserStaminaController SetUserStaminaDebug\nframes 2\nscene TopMenu\nframes 5");
		Assert.Equal("0", Game.Text("stamina_min"));
		// At stamina 0, LoadGame 3 loads nothing and keeps stg_type 2, and OpenStagePanel shows
		// the stage panel with no fade.
		g.Run("call StageSelectController LoadGame 3\nframes 3\ncall TopMenuController CloseStage\ncall StageSelectController OpenStagePanel\nframes 3");
		Assert.Equal("TopMenu", Application.loadedLevelName);
		Assert.Equal("2", PlayerPrefs.GetString("stg_type"));
		Expect("StagePanel");
		Assert.Equal(0, Game.Get<Image>("Fade").color.a);
	}

	[Fact]
	public void RankingListsTheStageBoardsByTabAndKeepsThePresentClosed()
	{
		// With one user and no plays, the board shows the no-data line.
		using var g = new Game(true).Register("あ");
		g.Run("call RankingController OpenPanel\nframes 2");
		Assert.Equal("データがありません", Game.Text("RankingData/UserName"));
		g.Run("call RankingController ClosePanel");

		// four users clear stage 1: fewer coins each, so the last one is fourth in total; each waits and flies
		// its own, so the time and distance tabs order them otherwise
		var users = new[] { ("あ", 20, "1.5", new[] { "coinGold", "coinSilver", "coinBronze" }), ("い", 0, "0", new[] { "coinGold", "coinSilver" }),
			("う", 30, "3", new[] { "coinGold" }), ("え", 10, "0.6", new string[0]) };
		// Coins 3, 2, 1, 0 give the total order あいうえ; waits of 20, 0, 30, 10 frames give the time
		// order いえあう; flights of 1.5, 0, 3, 0.6 give the distance order うあえい.
		foreach (var (name, wait, flight, coins) in users)
		{
			// Each further user deletes the one before, then registers under its own name.
			if (name != "あ") g.Run("call RegistUserNameController DoUserDelete\nframes 2").Register(name);
			ClearStage(g, "1", wait, flight, coins);
			// After each clear the play goes back to the menu.
			g.Run("call CanvasGameUI OnClickMenu\nframes 60");
		}
		g.Run("call RankingController OpenPanel\nframes 2");
		Expect("RankingPanel Navi StagePanel!");
		var rows = new List<GameObject>();
		void Tab(string names)
		{
			rows = Game.Obj("RankingGrid").transform.Cast<Transform>().Select(t => t.gameObject).ToList();
			// Rows show names with " さん", which is stripped before comparing.
			Assert.Equal(names, string.Concat(rows.Select(r => r.transform.Find("UserName").GetComponent<Text>().text.Replace(" さん", ""))));
		}
		string Row(int i, string part) => rows[i].transform.Find(part).GetComponent<Text>().text;
		Sprite Art(int i, string part) => rows[i].transform.Find(part).GetComponent<Image>().sprite;
		Tab("あいうえ");
		for (int i = 0; i < 3; i++)
			Assert.Equal(("", "rank" + (i + 1), "frame" + (i + 1)), (Row(i, "UserRank"), Art(i, "RankingImage").name, Art(i, "Frame").name));
		// From fourth place on, the rank is text, 4位, and the rank image is off.
		Assert.Equal(("4位 ", false, "frame4"), (Row(3, "UserRank"), rows[3].transform.Find("RankingImage").GetComponent<Image>().enabled, Art(3, "Frame").name));
		Assert.Equal("50,365 Pt", Row(0, "UserScore"));
		// The player, え, is fourth in total and 38 points short of third.
		Assert.Equal(("え", "4 位", "38 Pt"), (Game.Text("PlayerName"), Game.Text("PlayerRankNow"), Game.Text("PlayerNextPoint")));
		Assert.Equal(new[] { "tab_on", "tab_off", "tab_off" }, new[] { "ranking_all", "ranking_time", "ranking_jump" }.Select(n => Game.Get<Image>(n).sprite.name));

		g.Run("call RankingController ChangeRankType 2\nframes 2");
		Assert.Equal("tab_on", Game.Get<Image>("ranking_time").sprite.name);
		Tab("いえあう");
		Assert.Equal("2 位", Game.Text("PlayerRankNow"));
		g.Run("call RankingController ChangeRankType 3\nframes 2");
		Assert.Equal(("tab_on", "tab_off"), (Game.Get<Image>("ranking_jump").sprite.name, Game.Get<Image>("ranking_all").sprite.name));
		Tab("うあえい");
		// Distance rows show a third of the flight: う's 3 shows as 1 m, and え's 0.6 becomes 0.2,
		// which is 0.3 short of あ's 0.5.
		Assert.Equal(("1 m", "3 位", "0.3 m"), (Row(0, "UserScore"), Game.Text("PlayerRankNow"), Game.Text("PlayerNextPoint")));

		// no network: no rows; once it is back the ranking opens again
		g.Run("network off\ncall RankingController ChangeRankType 1\nframes 2");
		// With no network the list is empty; once it is back, tab 1 lists the totals again.
		Assert.Equal("データがありません", Game.Text("RankingData/UserName"));
		g.Run("network on\ncall RankingController ChangeRankType 1\nframes 2");
		Tab("あいうえ");

		// the player is in the top ten, yet the campaign is over: no present
		g.Run("call RankingController GetRankingPresent\nframes 3");
		Expect("PresentPanel!");

		// no user on the server: the panel closes and the registration opens
		g.Run("call RegistUserNameController DoUserDelete\nframes 3\ncall RegistUserNameController CloseErrorBackPanel\ncall RankingController OpenPanel\nframes 2");
		Expect("RankingPanel! UserNameRegist");
	}

	[Fact]
	public void PanelHandlersOpenAndCloseTheirPanelsAndTheBannerShowsTheNotice()
	{
		using var g = new Game(false, "--notice", "おしらせ\nあります").Register();
		// The notice's line break is dropped in the banner.
		Assert.Equal("おしらせあります", Game.Text("Info"));
		Game.Obj("BtnHelp").SetActive(false);
		Game.Obj("BtnSupport").SetActive(false);
		// Both buttons were turned off first, so it is ToggleConfig that shows them again.
		g.Run("call TopMenuController ToggleConfig\nframes 2");	// the server's time is past the opening day
		Expect("BtnHelp BtnSupport");

		g.Run("call TopMenuController ToggleStagePanel");
		// The stage panel slides in to x 0, hiding the top panel and the mascot, and slides back
		// to 800.
		Assert.Equal(0, Game.Obj("StagePanel").transform.position.x);
		Expect("TopPanel! Navi Mascot!");
		g.Run("call TopMenuController ToggleStagePanel");
		Assert.Equal(800, Game.Obj("StagePanel").transform.position.x);
		Expect("TopPanel Navi! Mascot");

		var toggles = new[] {
			("ToggleTopPanel", "TopPanel!", "TopPanel"),
			("ToggleSnowPanel", "SnowPanel TopPanel! Navi", "SnowPanel! TopPanel Navi!"),
			("ToggleRankingListPanel", "RankingPanel StagePanel! Navi", "RankingPanel! StagePanel"),
			("ToggleMapPanel", "MapPanel SnowPanel! Navi", "MapPanel! SnowPanel"),
			("ToggleHelpPanel", "HelpPanel TopPanel! Navi Mascot!", "HelpPanel! TopPanel Navi! Mascot"),
			("ToggleShopPanel", "ShopPanel TopPanel! Navi", "ShopPanel! TopPanel Navi!"),
			("ToggleConfigPanel", "Config TopPanel! Navi", "Config! TopPanel Navi!"),
			("ToggleNavigationPanel", "Navi", "Navi!") };
		// Each toggle opens its panel on the first call and closes it on the second.
		foreach (var (method, open, close) in toggles)
		{
			g.Run($"call TopMenuController {method}");
			Expect(open);
			g.Run($"call TopMenuController {method}");
			Expect(close);
		}
		// Each Close call turns its objects off and the matching Show call turns them on again;
		// Footer covers the three footer buttons.
		foreach (var (what, objects) in new[] { ("Top", "TopPanel"), ("Navi", "Navi"), ("Stage", "StagePanel"), ("Shop", "ShopPanel"), ("Banner", "Banner"),
			("Config", "Config"), ("Info", "Info"), ("Debug", "DebugPanel"), ("Footer", "BtnShop BtnConfig BtnHint") })
		{
			g.Run($"call TopMenuController Close{what}");
			Expect(string.Join(" ", objects.Split(' ').Select(o => o + "!")));
			g.Run($"call TopMenuController Show{what}");
			Expect(objects);
		}
		// ShowPanel opens the five panels, and ClosePanel closes three of them with the
		// navigation, leaving ranking and stage on.
		g.Run("call TopMenuController ShowPanel");
		Expect("SnowPanel RankingPanel MapPanel StagePanel HelpPanel");
		g.Run("call TopMenuController ClosePanel");
		Expect("Navi! SnowPanel! MapPanel! HelpPanel! RankingPanel StagePanel");
	}

	[Fact]
	public void TheBannerShowsTheAnnouncementWhenThereIsNoNotice()
	{
		using var g = new Game().Run("scene TopMenu\nframes 3");
		// With no notice the banner shows the announcement answer as raw JSON.
		Assert.Equal("[{\"maintenance_flag\":0,\"maintenance_text\":\"\"}]", Game.Text("Info"));
	}

	[Fact]
	public void SoundSettingsMuteAreStoredAndShowOnTheNextStart()
	{
		// Turning BGM and SE off also mutes voice, the labels turn grey and the prefs store 0.
		using var g = new Game().Run("scene TopMenu\nframes 2\ncall TopMenuController ToggleBGM 0\ncall TopMenuController ToggleSE 0");
		var sm = SoundManager.Instance;
		Assert.Equal((0f, 0f, 0f), (sm.volume.BGM, sm.volume.SE, sm.volume.Voice));
		Assert.Equal(("<color=#464646>オフ</color>", 0, 0), (Game.Text("BGMLabel"), PlayerPrefs.GetInt("bgm"), PlayerPrefs.GetInt("se")));
		// The mute reaches the AudioSource a frame later.
		g.Run("frames 1");
		Assert.Equal(0f, Game.Obj("SoundManager").GetComponent<AudioSource>().volume);

		// Reloading TopMenu shows both toggles off, read from the prefs.
		g.Run("scene TopMenu\nframes 2");
		Assert.False(Game.Get<Toggle>("BGMToggle").isOn);
		Assert.False(Game.Get<Toggle>("SEToggle").isOn);
		Assert.Equal("<color=#464646>オフ</color>", Game.Text("SELabel"));
		Assert.Equal(0f, SoundManager.Instance.volume.BGM);

		// Turned back on, the labels are dark blue, the prefs are 1 and the volumes are 0.4, 0.4
		// and 0.1.
		g.Run("call TopMenuController ToggleBGM 1\ncall TopMenuController ToggleSE 1");
		Assert.Equal(("<color=#231D4A>オン</color>", "<color=#231D4A>オン</color>", 1, 1), (Game.Text("BGMLabel"), Game.Text("SELabel"), PlayerPrefs.GetInt("bgm"), PlayerPrefs.GetInt("se")));
		Assert.Equal((0.4f, 0.4f, 0.1f), (sm.volume.BGM, sm.volume.SE, sm.volume.Voice));
	}

	[Fact]
	public void ABannedUserGetsTheBanNoticeAndTheRankingSendsThemBack()
	{
		// A banned user is flagged with ban_user 1 and sees the ban notice instead of the top
		// panel.
		using var g = new Game(false, "--ban", "わるもの").Register("わるもの");
		Assert.Equal(1, PlayerPrefs.GetInt("ban_user"));
		Assert.Equal(("サーバーエラー", "不正なアカウントです"), (Game.Text("NoticeTitle"), Game.Text("MaintenanceText")));
		Expect("NoticePanel TopPanel!");
		var before = Game.Obj("TopMenuController");
		// Opening the ranking reloads TopMenu, shows the ban again and leaves the ranking closed.
		g.Run("call RankingController OpenPanel\nframes 3");
		Assert.NotSame(before, Game.Obj("TopMenuController"));
		Assert.Equal("不正なアカウントです", Game.Text("MaintenanceText"));
		Expect("RankingPanel!");
	}

	[Fact]
	public void DeletingTheUserClearsThePrefsAndTheDevelopmentBuildDeletesItOnTheServer()
	{
		using var g = new Game(true).Register();
		string id = PlayerPrefs.GetString("user_id");
		// The development delete clears user_id and goes back to registration.
		g.Run("call RegistUserNameController DebugUserDelete\nframes 3");
		Assert.Equal("", PlayerPrefs.GetString("user_id"));
		Expect("UserNameRegist TopPanel!");
		PlayerPrefs.SetString("user_id", id);
		g.Run("scene TopMenu\nframes 5");
		Assert.Equal("0", Game.Text("stamina_min"));	// the server no longer knows the old id: no stamina read (10 before)

		// DoUserDelete after muting clears user_id and the other prefs and returns to
		// registration.
		g.Register().Run("call TopMenuController ToggleBGM 0\ncall RegistUserNameController DoUserDelete\nframes 3");
		Assert.Equal(("", 1), (PlayerPrefs.GetString("user_id"), PlayerPrefs.GetInt("bgm")));	// bgm back to its first-start default
		Expect("UserNameRegist TopPanel!");
	}

	[Fact]
	public void DevelopmentPartsShowOnlyInADevelopmentBuild()
	{
		using (var g = new Game().Register())
		{
			// Outside a development build the debug panel is hidden and the server label is empty.
			Expect("DebugPanel!");
			Assert.Equal("", Game.Text("ServerLabel"));
			// Here the debug stamina setter and delete do nothing, so stamina stays 10 and the id
			// is kept.
			g.Run("type StaminaInput 3\ncall UserStaminaController SetUserStaminaDebug\ncall RegistUserNameController DebugUserDelete\nframes 2\nscene TopMenu\nframes 3");
			Assert.Equal("10", Game.Text("stamina_min"));
			Assert.NotEqual("", PlayerPrefs.GetString("user_id"));
		}
		using (var g = new Game(true).Run("scene TopMenu\nframes 1"))
		{
			Expect("DebugPanel");
			// A development build shows the debug panel, and the server label starts with the
			// server path.
			Assert.StartsWith("runner.example/runner_2016\n", Game.Text("ServerLabel"));
		}
	}

	[Fact]
	public void SoundManagerPlaysAndStopsOnItsSourcesAndButtonsPlayTheirSound()
	{
		using var g = new Game().Run("scene TopMenu\nframes 1");
		// Source 0 plays BGM, sources 1 to 16 play sound effects, and those from 17 on play voice.
		var src = Game.Obj("SoundManager").GetComponents<AudioSource>();
		AudioSource[] Playing(int from) => src.Skip(from).Take(16).Where(s => s.isPlaying).ToArray();
		// The same effect twice in one frame plays once; in the next frame it plays on a second
		// source.
		g.Run("call SoundManager PlayBGM 1\ncall SoundManager PlaySE CHECKPOINT\ncall SoundManager PlaySE CHECKPOINT\ncall SoundManager PlayVoice 0");
		Assert.Equal(("bgm_menu", true, true), (src[0].clip.name, src[0].isPlaying, src[0].loop));
		Assert.Equal("se_checkpoint", Assert.Single(Playing(1)).clip.name);
		Assert.Equal("voice_start", Assert.Single(Playing(17)).clip.name);
		g.Run("frames 1\ncall SoundManager PlaySE CHECKPOINT");
		Assert.Equal(2, Playing(1).Length);
		g.Run("call SoundManager StopBGM\ncall SoundManager StopSE\ncall SoundManager StopVoice");
		Assert.DoesNotContain(src, s => s.isPlaying);

		var sm = SoundManager.Instance;
		// After StageSelSet(5) the selection reads 1, and after StageSelSet(4) it reads 4.
		sm.StageSelSet(5);
		Assert.Equal(1, sm.StageSelGet());
		sm.StageSelSet(4);
		Assert.Equal(4, sm.StageSelGet());

		// In sc1 the game canvas's button sound plays se_button.
		g.Run("scene sc1\nframes 1\ncall CanvasGameUI ButtonSE");
		Assert.Equal("se_button", Assert.Single(Playing(1)).clip.name);
	}

	[Fact]
	public void SharePanelSharesAndAnalyticsFollowsTheScreens()
	{
		using var g = new Game().Register();
		// The share panel starts hidden, and DoShare logs the share of the test text.
		Expect("SnsPanel!");
		g.Run("call SocialController OpenPanel");
		Expect("SnsPanel");
		g.Run("call SocialController DoShare\ncall SocialController ClosePanel");
		Expect("SnsPanel!");
		Assert.Contains("Share: test | http://google.com", g.Log.ToString());

		int mark = g.Log.ToString().Length;
		g.Run("call RankingController OpenPanel\nframes 2\ncall StageSelectController LoadGame 1\nframes 3");
		var log = g.Log.ToString()[mark..];
		// Opening the ranking and loading stage 1 log their screens in that order, then the
		// session is stopped, dispatched and started again.
		var order = new[] { "LogScreen Open Ranking", "LogScreen Load Game 1", "StopSession", "DispatchHits", "StartSession" }.Select(s => log.IndexOf("Analytics: " + s)).ToArray();
		Assert.DoesNotContain(-1, order);
		Assert.Equal(order.Order(), order);
	}
}
