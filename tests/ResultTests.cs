// The stage's end jobs: pause, clear and result, the result buttons, the cheat check,
// game over, the server's errors and the small parts (home button, checkang, childChk).
using UnityEngine;

/// <summary>
/// Each test builds its own Game in a using, so the server, the PlayerPrefs folder and the engine
/// are fresh each time and are torn down at the end. The static helpers chain host commands and
/// return the same Game, so their calls can be nested.
/// </summary>
public class ResultTests
{
	// A registered user's run, the stage loaded from TopMenu as the stage select does, past the start count.
	static Game Start(Game g, int stage = 1, string before = "") =>
		g.Register().Run(before + $"call StageSelectController LoadGame {stage}\nframes 10\nframes 190");

	/// <summary>
	/// With no numbers given, all four checkpoints checkPoint0 to checkPoint3 are hit; a subset
	/// such as 0, 1, 3 leaves one out.
	/// </summary>
	static Game Checkpoints(Game g, params int[] nums)
	{
		foreach (int i in nums.Length > 0 ? nums : new[] { 0, 1, 2, 3 }) g.Run("hit PlayerTop checkPoint" + i);
		return g;
	}

	// The goal after all four checkpoints; the count-up skipped to the end of the result.
	static Game Cleared(Game g) =>
		Checkpoints(g).Run("hit PlayerTop goalPointP\nframes 40\ncall CanvasGameUI OnClickSkipScoreCalc\nframes 150");

	/// <summary>
	/// Three DeadZone hits in one step, as many as the lives shown as "3/3" on a clean result.
	/// </summary>
	static Game LoseAllLives(Game g) => g.Run("hit PlayerTop DeadZone\nhit PlayerTop DeadZone\nhit PlayerTop DeadZone");

	// In a development build: the debug panel sets the stamina to 1, so the stage's start uses the last.
	static Game StartWithLastStamina(Game g) =>
		Start(g, 1, "type StaminaInput 1\ncall UserStaminaController SetUserStaminaDebug\nframes 3\n");

	/// <summary>
	/// Reads the state of the controller found at GS/GameSystemController on each use, so it
	/// follows whichever scene is loaded at that moment.
	/// </summary>
	static GameSystemController.State State => Game.Get<GameSystemController>("GS/GameSystemController").state;
	/// <summary>
	/// Uses the x scale only; the dialogs asserted here read 1 when open and 0 when closed.
	/// </summary>
	static float Scale(string path) => Game.Obj(path).transform.localScale.x;
	/// <summary>
	/// Returns the fade's alpha: the tests read 0 before a fade, a value in between while it runs,
	/// and 1 when it is full.
	/// </summary>
	static float Fade => Game.Get<FadeCtrl>("CanvasGameUI/DialogContainer/Fade").fadealpha;

	// ---- 8. Pause ----

	[Fact]
	public void PauseStopsTimeCancelResumesAndGiveUpFadesToTopMenu()
	{
		using var g = Start(new Game());
		g.Run("call CanvasGameUI OnClickPause\nframes 10");
		Assert.Equal(1f, Scale("PauseDialog"));
		Assert.Equal("ギブアップしますか？", Game.Text("LabelPause"));
		Assert.Equal(0f, Time.timeScale);
		// With the time scale at 0, the shown milliseconds must stay the same over the next 30
		// frames.
		string time = Game.Text("TimeContainer/MiriSecond");
		g.Run("frames 30");
		Assert.Equal(time, Game.Text("TimeContainer/MiriSecond"));

		g.Run("call CanvasGameUI OnClickGiveUpCancel\nframes 10");
		Assert.Equal(0f, Scale("PauseDialog"));
		// Checks the state and the time scale as one tuple, so a failure shows both values.
		Assert.Equal((GameSystemController.State.PLAYING, 1f), (State, Time.timeScale));
		g.Run("frames 30");
		Assert.NotEqual(time, Game.Text("TimeContainer/MiriSecond"));

		// the device's pause message gives the same dialog, its text ending in a dot
		g.Run("call CanvasGameUI OnApplicationPause\nframes 10");
		Assert.Equal("ギブアップしますか？.", Game.Text("LabelPause"));
		g.Run("call CanvasGameUI OnClickGiveUp\nframes 12");
		// Twelve frames after the give-up the fade is partway, and TopMenu is loaded only after 40
		// more.
		Assert.InRange(Fade, 0.01f, 0.99f);
		g.Run("frames 40");
		Assert.Equal("TopMenu", Application.loadedLevelName);
	}

	[Fact]
	public void PauseWaitsForPlayAndItsButtonsForTheDialogToOpen()
	{
		// Sixty frames into sc1 the start is still running, so the pause call is ignored: the
		// state stays INITIALIZE and the dialog stays closed.
		using var g = new Game().Register().Run("scene sc1\nframes 60\ncall CanvasGameUI OnClickPause\nframes 5");
		Assert.Equal(GameSystemController.State.INITIALIZE, State);
		Assert.Equal(0f, Scale("PauseDialog"));

		// At 200 frames, the same count that Start waits, the pause opens. A give-up in the same
		// step is ignored while the dialog is still opening; ten frames later the same call gives
		// RETURN_MENU.
		g.Run("frames 140\ncall CanvasGameUI OnClickPause\ncall CanvasGameUI OnClickGiveUp\nframes 2");
		Assert.Equal(GameSystemController.State.PAUSE, State);
		g.Run("frames 10\ncall CanvasGameUI OnClickGiveUp\nframes 10");
		Assert.Equal(GameSystemController.State.RETURN_MENU, State);
	}

	// ---- 9. Clear and result ----

	[Fact]
	public void ClearSendsTheResultCountsItUpWithTheRanksAndTheServerKeepsIt()
	{
		using var g = Start(new Game());
		// a coin of each kind, 30 across in the air (10.00 shown), then about 1.3 s of play in all
		g.Run("hit PlayerTop coinGold\nhit PlayerTop coinSilver\nhit PlayerTop coinBronze\nmove PlayerTop 30 8\nframes 60");
		Checkpoints(g).Run("hit PlayerTop goalPointP\nframes 40");
		// The upper bound is one below the final 49900 asserted after the skip, so the value must
		// be mid count.
		Assert.InRange(int.Parse(Game.Text("ClearTimeScore/Value")), 1, 49899);	// still counting up

		g.Run("call CanvasGameUI OnClickSkipScoreCalc\nframes 150");
		Assert.Equal(GameSystemController.State.RESULT, State);
		var shown = new[] { "ClearTime/Second", "ClearTimeScore/Value", "Distance/Value", "DistanceScore/Value",
			"CoinGoldScore/Value", "CoinSilverScore/Value", "CoinBronzeScore/Value", "Life/Value", "LifeScore/Value",
			"TotalScore/Value", "GetCoin/Value", "TotalRanking/Value", "TimeRanking/Value", "DistanceRanking/Value" };
		// The total is the sum of the shown scores: 49900 + 100 + 30 + 20 + 10 + 300 = 50360.
		Assert.Equal(new[] { "01", "49900", "010.00", "100", "30", "20", "10", "3/3", "300", "50360", "50", "1", "1", "1" },
			shown.Select(Game.Text).ToArray());
		// The path is passed as the message, so a failure names the part that is hidden.
		Assert.All(new[] { "TotalScoreNew", "ClearTimeNew", "DistanceNew", "Footer", "SocialButtons" }, p => Assert.True(Game.Active(p), p));

		g.Run("call CanvasGameUI OnClickMenu\nframes 40");
		Assert.Equal("TopMenu", Application.loadedLevelName);
		// The 50 shown as GetCoin on the result appear as the user's coins on TopMenu.
		Assert.Equal("50", Game.Text("user_coin"));
		g.Run("call RankingController OpenPanel\nframes 5");
		// The ranking panel shows the same 50360 from the server, with a thousands separator.
		Assert.Equal("50,360 Pt", Game.Text("RankingData/UserScore"));
	}

	[Fact]
	public void AWorseRunShowsNoNewLabels()
	{
		using var g = Cleared(Start(new Game()));
		// Retry reloads the stage. The 45 frames cover the reload and the 300 frames get past the
		// start count before the second clear.
		g.Run("call CanvasGameUI OnClickRetry\nframes 45\nframes 300");
		Cleared(g);
		Assert.Equal(GameSystemController.State.RESULT, State);
		Assert.Equal("1", Game.Text("TotalRanking/Value"));
		// With only one registered user the rank stays 1, and none of the New labels may show for
		// the second run.
		Assert.All(new[] { "TotalScoreNew", "ClearTimeNew", "DistanceNew" }, p => Assert.False(Game.Active(p), p));
	}

	// ---- 10. Result buttons ----

	[Fact]
	public void ResultRetryUsesStaminaAndReloadsTheSameStage()
	{
		using var g = Cleared(Start(new Game(), 2));
		// Retry from stage 2 reloads sc2 itself and restarts it in INITIALIZE.
		g.Run("call CanvasGameUI OnClickRetry\nframes 45");
		Assert.Equal("sc2", Application.loadedLevelName);
		Assert.Equal(GameSystemController.State.INITIALIZE, State);
		g.Run("scene TopMenu\nframes 5");
		// After the first start and the retry, TopMenu shows a stamina of 8.
		Assert.Equal("8", Game.Text("stamina_min"));
	}

	[Fact]
	public void ShareGivesTheStandardTextAndWatchAdOpensTopMenusShop()
	{
		using var g = Cleared(Start(new Game()));
		// The log length is taken before the call, so only the lines the share writes are
		// searched.
		int before = g.Log.ToString().Length;
		g.Run("call CanvasGameUI OnClickSocialShare\nframes 3");
		// Single fails unless exactly one line starting with "Share: " was written.
		string share = g.Log.ToString().Substring(before).Split('\n').Single(l => l.StartsWith("Share: "));
		Assert.Contains("ダッシュとジャンプで誰よりも早くゴールを目指そう", share);
		Assert.Contains(" | http://www.portal.example/runner/ | " + Application.persistentDataPath + "/ss_", share);
		// The text after the last " | " is the screenshot path, and that file must exist on disk.
		Assert.True(File.Exists(share.Substring(share.LastIndexOf(" | ") + 3).Trim()));

		g.Run("call CanvasGameUI OnClickWatchAd\nframes 60");
		Assert.Equal("TopMenu", Application.loadedLevelName);
		// Watching an ad lands on TopMenu with the shop panel open in place of the top panel.
		Assert.True(Game.Active("ShopPanel"));
		Assert.False(Game.Active("TopPanel"));
	}

	// ---- 10 and 12 without stamina ----

	[Fact]
	public void NoStaminaLeftHidesResultRetryAndGivesTheStaminaZeroDialogAtGameOver()
	{
		// This start uses the debug stamina of 1, so the result shows its footer but not the retry
		// button.
		using var g = Cleared(StartWithLastStamina(new Game(debugBuild: true)));
		Assert.True(Game.Active("Footer"));
		Assert.False(Game.Active("Footer/BtnRetry"));

		// Back on TopMenu, sc1 is entered with the scene command rather than LoadGame and all
		// lives are lost. With no stamina left, the stamina-zero dialog opens instead of the
		// game-over one.
		LoseAllLives(g.Run("call CanvasGameUI OnClickMenu\nframes 40\nscene sc1\nframes 200")).Run("frames 60");
		Assert.Equal(1f, Scale("StaminaZeroDialog"));
		Assert.Equal(0f, Scale("GameOverDialog"));
		g.Run("call CanvasGameUI OnClickStaminaZeroMenu\nframes 40");
		Assert.Equal("TopMenu", Application.loadedLevelName);
	}

	// ---- 11. Cheat check ----

	[Fact]
	public void AGoalWithoutAllCheckpointsGivesTheCheatDialogWhoseMenuGoesToTopMenu()
	{
		// Separate using blocks dispose the first game, with its server and engine state, before
		// the second one starts.
		using (var g = Checkpoints(Start(new Game(debugBuild: true)), 0, 1, 3).Run("hit PlayerTop goalPointP\nframes 10"))
		{
			Assert.Equal(1f, Scale("ErrorCheatDialog"));
			// Hitting checkpoints 0, 1 and 3 shows as cp1=1, cp2=1, cp3=0, cp4=1: the debug text
			// numbers checkpoints from 1.
			Assert.StartsWith("CHEAT:1:cp1=1:cp2=1:cp3=0:cp4=1:sTime=", Game.Text("LabelErrorCheat"));
		}
		using (var g = Checkpoints(Start(new Game()), 0, 1, 2).Run("hit PlayerTop goalPointP\nframes 10"))
		{
			// Without a development build, only the plain message is shown.
			Assert.Equal("不正なエラーが発生しました", Game.Text("LabelErrorCheat"));
			g.Run("call CanvasGameUI OnClickErrorCheatMenu\nframes 40");
			Assert.Equal("TopMenu", Application.loadedLevelName);
		}
	}

	// ---- 12. Game over ----

	[Fact]
	public void GameOverShowsTheLabelsThenFadesToTheRetryDialogWhichReloadsTheStage()
	{
		using var g = LoseAllLives(Start(new Game(), 2)).Run("frames 1\nhit PlayerTop goalPointP\nframes 1");
		Assert.Equal(GameSystemController.State.GAMEOVER, State);	// a goal after the last life is no clear
		// All eight labels, LabelGameOver0 to LabelGameOver7, are shown while the fade is still at
		// 0.
		Assert.All(Enumerable.Range(0, 8), i => Assert.True(Game.Active("LabelGameOver" + i)));
		Assert.Equal(0f, Fade);

		g.Run("frames 50");
		// After 50 more frames the fade is full and the game-over dialog is open with its retry
		// button.
		Assert.Equal(1f, Fade);
		Assert.Equal(1f, Scale("GameOverDialog"));
		Assert.True(Game.Active("BtnGameOverRetry"));
		g.Run("call CanvasGameUI OnClickGameOverRetry\nframes 30");
		Assert.Equal("sc2", Application.loadedLevelName);
		// Thirty frames after the retry, sc2 is loaded again and its countdown starts from 3.
		Assert.Equal("3", Game.Text("TextCountDownStart"));
	}

	[Fact]
	public void SkippedGameOverShowsNoLabelsAndItsMenuGoesToTopMenu()
	{
		using var g = LoseAllLives(Start(new Game())).Run("call CanvasGameUI OnClickSkipGameOver\nframes 1");
		// The skip goes straight to GAMEOVER_WAIT, without the labels.
		Assert.Equal(GameSystemController.State.GAMEOVER_WAIT, State);
		Assert.False(Game.Active("LabelGameOver0"));
		g.Run("frames 50\ncall CanvasGameUI OnClickGameOverMenu\nframes 40");
		Assert.Equal("TopMenu", Application.loadedLevelName);
	}

	// ---- 13. Server errors ----

	[Fact]
	public void NetworkOffAtTheGoalGivesTheNetworkDialogWhoseRetryFinishesTheClear()
	{
		// The network is turned off after the checkpoints and before the goal, so the goal's
		// request fails.
		using var g = Checkpoints(Start(new Game())).Run("network off\nhit PlayerTop goalPointP\nframes 10");
		Assert.Equal(1f, Scale("ErrorNetworkDialog"));
		// a retry with the network still off fails again
		g.Run("call CanvasGameUI OnClickErrorNetworkRetry\nframes 20");
		Assert.Equal(GameSystemController.State.ERROR_NETWORK, State);
		// With the network back on, the retry completes the clear, and after the skip the result
		// is ranked 1.
		g.Run("network on\nframes 5\ncall CanvasGameUI OnClickErrorNetworkRetry\nframes 40\ncall CanvasGameUI OnClickSkipScoreCalc\nframes 150");
		Assert.Equal(GameSystemController.State.RESULT, State);
		Assert.Equal("1", Game.Text("TotalRanking/Value"));
	}

	[Fact]
	public void NetworkOffAtGameOverGivesTheNetworkDialogWhoseRetryReturnsToTheGameOver()
	{
		// Here the network is off before the lives are lost, so the game over's request fails; the
		// retry then returns to GAMEOVER_WAIT with its dialog open.
		using var g = LoseAllLives(Start(new Game()).Run("network off")).Run("frames 60");
		Assert.Equal(1f, Scale("ErrorNetworkDialog"));
		g.Run("network on\ncall CanvasGameUI OnClickErrorNetworkRetry\nframes 60");
		Assert.Equal(GameSystemController.State.GAMEOVER_WAIT, State);
		Assert.Equal(1f, Scale("GameOverDialog"));
	}

	[Fact]
	public void NetworkDialogMenuGoesToTopMenu()
	{
		using var g = Checkpoints(Start(new Game())).Run("network off\nhit PlayerTop goalPointP\nframes 10");
		g.Run("call CanvasGameUI OnClickErrorNetworkMenu\nframes 40");
		Assert.Equal("TopMenu", Application.loadedLevelName);
	}

	[Fact]
	public void NoStaminaReadAfterTheResultHidesRetry()
	{
		// the result is ranked; the stamina read after it finds no network
		using var g = Checkpoints(Start(new Game())).Run("hit PlayerTop goalPointP\nframes 4\nnetwork off\nframes 40\ncall CanvasGameUI OnClickSkipScoreCalc\nframes 150");
		// Rank 1 shows that the result request went through before the network went off.
		Assert.Equal("1", Game.Text("TotalRanking/Value"));
		Assert.False(Game.Active("Footer/BtnRetry"));
	}

	[Fact]
	public void MaintenanceAtTheGoalGivesItsDialogWhoseMenuGoesToTopMenu()
	{
		// The server is built with a maintenance message, and the stage is entered with the scene
		// command without registering a user first.
		using var g = Checkpoints(new Game(false, "--maintenance", "点検中").Run("scene sc1\nframes 200")).Run("hit PlayerTop goalPointP\nframes 10");
		Assert.Equal(1f, Scale("MaintenanceDialog"));
		g.Run("call CanvasGameUI OnClickMaintenanceMenu\nframes 40");
		Assert.Equal("TopMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ABannedUsersResultStoresTheBanAndGoesToTopMenu()
	{
		// The server is started with a ban on the name "わる", and the user registers under that
		// same name.
		using var g = new Game(false, "--ban", "わる").Register("わる");
		// TopMenu has seen the ban already: cleared here, so that the stage's own answer stores it
		PlayerPrefs.SetInt("ban_user", 0);
		Checkpoints(g.Run("scene sc1\nframes 200")).Run("hit PlayerTop goalPointP\nframes 10");
		Assert.Equal(GameSystemController.State.RETURN_MENU, State);
		// The stage's own answer sets ban_user back to 1, and the state goes to RETURN_MENU.
		Assert.Equal(1, PlayerPrefs.GetInt("ban_user", 0));
		g.Run("frames 40");
		Assert.Equal("TopMenu", Application.loadedLevelName);
	}

	// ---- 14. Small parts ----

	[Fact]
	public void HomeButtonFadesThenLoadsTopMenuAfterHalfASecondWithItsAnalyticsScreen()
	{
		// Twenty frames after the button the fade is partway and sc1 is still loaded, with no
		// TopMenu screen logged yet.
		using var g = new Game().Run("scene sc1\nframes 5\ncall BtnHome OnClick\nframes 20");
		Assert.Equal("sc1", Application.loadedLevelName);
		Assert.InRange(Fade, 0.3f, 0.99f);
		Assert.DoesNotContain("LogScreen TopMenu", g.Log.ToString());
		g.Run("frames 12");
		// Twelve more frames load TopMenu and log its analytics screen.
		Assert.Equal("TopMenu", Application.loadedLevelName);
		Assert.Contains("Analytics: LogScreen TopMenu", g.Log.ToString());
	}

	[Fact]
	public void CheckangKeepsTheAngleToTheDaruma()
	{
		using var g = new Game().Run("scene sc1\nmove daruma 40 0\nframes 2");
		// With the daruma at (40, 0) the angle reads 90, and at (45, 4) it reads 180, each to two
		// decimal places.
		Assert.Equal(90f, Game.Get<checkang>("checkang").dispANG, 2);
		g.Run("move daruma 45 4\nframes 1");
		Assert.Equal(180f, Game.Get<checkang>("checkang").dispANG, 2);
	}

	[Fact]
	public void AnEmptiedCoinGroupRemovesItselfOnlyOnScreen()
	{
		using var g = new Game().Run("scene sc1\nframes 2\nhit PlayerTop coin1\nhit PlayerTop coin2\nframes 2");
		// Taking both coins leaves the group in place until OnBecameVisible is called on it.
		Assert.NotNull(Game.Obj("coinGroup"));
		g.Run("call coinGroup OnBecameVisible\nframes 2");
		Assert.Null(Game.Obj("coinGroup"));
	}
}
