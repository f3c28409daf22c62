// The stage's play: the start count and HUD, coins, checkpoints, magnet and negi, hazards,
// restart and lives, and the camera, run in sc1 as example/play runs it, with hit, move and velocity doing the physics.
using UnityEngine;
using UnityEngine.UI;

public class StageTests
{
	// A registered user in sc1, played past the start count ("GO!" comes after 3 s).
	static Game Stage(int frames = 200) => new Game().Register().Run($"scene sc1\nframes {frames}");

	static GameSystemController Gs => Game.Get<GameSystemController>("GS/GameSystemController");
	static Vector3 Pos(string path) => Game.Obj(path).transform.position;
	/// <summary>
	/// True while any of SoundManager's AudioSources is playing the named clip.
	/// </summary>
	static bool Sounding(string clip) => Game.Obj("SoundManager").GetComponents<AudioSource>().Any(a => a.isPlaying && a.clip.name == clip);

	[Fact]
	public void StartCountsDownOnBothHudsThenTheHudFollowsThePlay()
	{
		// One frame in, both countdown labels read 3. At 60 frames a second, frame 151 (2.5 s)
		// reads 1 with the state still INITIALIZE, and frame 182 reads GO! with the state PLAYING.
		using var g = new Game().Register().Run("scene sc1\nframes 1");
		Assert.Equal(("3", "3"), (Game.Text("TextCountDownStart"), Game.Text("StartCntText")));
		g.Run("frames 150");
		Assert.Equal(("1", "1"), (Game.Text("TextCountDownStart"), Game.Text("StartCntText")));
		Assert.Equal(GameSystemController.State.INITIALIZE, Gs.state);
		g.Run("frames 31");
		Assert.Equal(("GO!", "GO!"), (Game.Text("TextCountDownStart"), Game.Text("StartCntText")));
		Assert.Equal(GameSystemController.State.PLAYING, Gs.state);
		// All three life icons show at the start, matching Life 3.
		Assert.All(new[] { "Life0", "Life1", "Life2" }, l => Assert.True(Game.Active(l), l));

		// a second and a half on, flying at speed 50 halfway to the goal (x 110), 5 over the terrain
		g.Run("frames 90\nvelocity PlayerTop 30 -40\nmove PlayerTop 55 5\nframes 1");
		// 90 frames after GO is 1.5 s, so the clock reads 00:01, and the second set of timer
		// labels mirrors the first.
		Assert.Equal(("00", "01"), (Game.Text("TimeContainer/Minute"), Game.Text("TimeContainer/Second")));
		Assert.Equal(new[] { Game.Text("TimerMinText"), Game.Text("TimerSecText"), Game.Text("TimerMisText") },
			new[] { Game.Text("TimeContainer/Minute"), Game.Text("TimeContainer/Second"), Game.Text("TimeContainer/MiriSecond") });
		Assert.Equal(0f, Game.Get<Text>("TextCountDownStart").color.a);
		// Velocity (30, -40) has length 50, and at that speed both the dash bar and the speed
		// slider read 0.5.
		Assert.Equal((0.5f, 0.5f), (Game.Get<Slider>("DashBar").value, Game.Get<Slider>("SpeedSlider").value));
		var fill = Game.Get<Image>("DashBarGauge/Fill").color;	// two thirds from yellow (0.3) to green (0.6)
		Assert.Equal((0.333, 0.973, 0.005), (Math.Round(fill.r, 3), Math.Round(fill.g, 3), Math.Round(fill.b, 3)));
		Assert.Equal("018.33", Game.Text("DistanceContainer/Distance"));
		// At x 55 of the goal's 110 the map bar reads 0.5 and its star sits at 150.
		Assert.Equal(0.5f, Game.Get<Slider>("MapBar").value);
		Assert.Equal(150f, Game.Get<Image>("MapBarStar").rectTransform.anchoredPosition.x);
		// While the player is 5 above the terrain, both push buttons stay hidden.
		Assert.False(Game.Active("BtnDashPush") || Game.Active("BtnJumpPush"));

		// on the ground the dash and jump show; past the goal the map stays full
		g.Run("move PlayerTop 130 0.3\nframes 1");
		Assert.True(Game.Active("BtnDashPush") && Game.Active("BtnJumpPush"));
		// x 130 lies past the goal at 110, yet the map bar stops at 1.
		Assert.Equal(1f, Game.Get<Slider>("MapBar").value);
	}

	[Fact]
	public void NothingCountsBeforeGo()
	{
		// Seventy frames is before GO, so the dead zone, the head sensor and the move change
		// nothing but the position.
		using var g = new Game().Register().Run("scene sc1\nframes 10\nmove PlayerTop 20 5\nhit PlayerTop DeadZone\nhit PlayerHead terrain\nframes 60");
		// No life is lost, the timer and the flying distance stay at 0, and the player is not put
		// back.
		Assert.Equal((3, 0f, 0f), (Gs.Life, Gs.playTimer, Gs.FlyingDist));
		Assert.Equal(new Vector3(20, 5, 0), Pos("PlayerTop"));
		Assert.False(Game.Active("CountDownReStart"));
	}

	[Fact]
	public void DistanceCountsInTheAirOnlyAndNotTheJumpBackOnRestart()
	{
		using var g = Stage();
		// Both moves are at height 0.4, under 0.5, so they are ground travel and add nothing.
		g.Run("move PlayerTop 10 0.4\nframes 1\nmove PlayerTop 30 0.4\nframes 1");
		Assert.Equal(0f, Gs.FlyingDist);
		g.Run("move PlayerTop 32 0.5\nframes 1\nmove PlayerTop 36 4\nframes 1\nhit PlayerTop DeadZone\nframes 1");
		// 30→32 at height 0.5 and 32→36 at height 4 add 2 + 4 = 6; the jump back to the restart
		// point after the dead zone is not counted.
		Assert.Equal(6f, Gs.FlyingDist);
		// The HUD shows the distance divided by three (6 → 002.00), while the jump label shows it
		// whole with an m.
		Assert.Equal("002.00", Game.Text("DistanceContainer/Distance"));
		Assert.Equal("006.00m", Game.Text("JumpDistText"));
	}

	[Fact]
	public void CoinsCountIntoTheirKindAndGo()
	{
		using var g = Stage();
		// The second hit is given the other way round, coin before player, and still counts.
		g.Run("hit PlayerTop coinGold\nhit coinSilver PlayerTop\nhit PlayerTop coinBronze\nhit PlayerTop coin1\nframes 1");
		// coin1 adds to bronze just as coinBronze does, so bronze is 2 and the total is 4.
		Assert.Equal((4, 1, 1, 2), (Gs.Coin, Gs.CoinG, Gs.CoinS, Gs.CoinC));
		Assert.All(new[] { "coinGold", "coinSilver", "coinBronze", "coin1" }, c => Assert.Null(Game.Obj(c)));
		// The labels for each kind are padded to four digits, but the total is not.
		Assert.Equal(("0001", "0001", "0002"), (Game.Text("LabelCoinGold"), Game.Text("LabelCoinSilver"), Game.Text("LabelCoinBronze")));
		Assert.Equal("4", Game.Text("Canvas/CoinText"));
	}

	[Fact]
	public void PickupsAndHazardsIgnoreAnythingButThePlayer()
	{
		using var g = Stage();
		// Each pickup and hazard is touched by yukidama instead of the player, and none of them is
		// taken or set off.
		g.Run("hit coin2 yukidama\nhit magnet yukidama\nhit negi yukidama\nhit daruma yukidama\nhit turara yukidama\nframes 1");
		Assert.All(new[] { "coin2", "magnet", "negi", "daruma", "turara" }, o => Assert.NotNull(Game.Obj(o)));
		// There is no coin, no magnet or negi effect and no camera shake.
		Assert.Equal((0, false, false, false), (Gs.Coin, Gs.isMagnet, Gs.isMagic, Game.Get<camVib>("YureCam").vibFlag));
	}

	[Fact]
	public void CheckpointsStoreOnceSoundAndMoveTheRestartPosition()
	{
		using var g = Stage();
		g.Run("hit PlayerTop checkPoint1\nframes 1");
		var cp = Gs.ChkPt[1];
		// The first touch marks the checkpoint entered, records a time above 0 and plays
		// se_checkpoint.
		Assert.True(cp.Entry);
		Assert.True(cp.CheckTime > 0);
		Assert.True(Sounding("se_checkpoint"));
		// touched again with a coin more: what it stored stays
		g.Run("hit PlayerTop coinGold\nframes 30\nhit PlayerTop checkPoint1\nframes 1");
		// Half a second and a gold coin later, a second touch leaves the time and the stored coin
		// counts (0 and 0) as they were.
		Assert.Equal((cp.CheckTime, 0, 0), (Gs.ChkPt[1].CheckTime, Gs.ChkPt[1].Coin, Gs.ChkPt[1].CoinG));
		g.Run("move PlayerTop 80 3\nhit PlayerTop DeadZone\nframes 1");
		// A restart from x 80 goes to checkpoint 1's point, (41.5, 2).
		Assert.Equal(new Vector3(41.5f, 2, 0), Pos("PlayerTop"));

		// The restart halved gold 1 to 0, and the silver then makes Coin 1, which checkPoint2
		// stores.
		g.Run("hit PlayerTop coinSilver\nhit PlayerTop checkPoint0\nhit PlayerTop checkPoint2\nhit PlayerTop checkPoint3");
		// All four slots end up entered, whatever order they were touched in.
		Assert.All(Gs.ChkPt, c => Assert.True(c.Entry));
		Assert.Equal((1, 1), (Gs.ChkPt[2].Coin, Gs.ChkPt[2].CoinS));
	}

	[Fact]
	public void ACheckpointNumberedOutOfRangeCountsAsTheFirst()
	{
		using var g = new Game().Register().Run("scene sc1");
		// chknum is changed before the first frame, so the checkpoint reports 9 as its number.
		Game.Get<chkPointCtrl>("checkPoint3").chknum = 9;
		g.Run("frames 200\nhit PlayerTop checkPoint3");
		// Touching it fills slot 0 instead of slot 3.
		Assert.Equal((true, false), (Gs.ChkPt[0].Entry, Gs.ChkPt[3].Entry));
	}

	[Fact]
	public void MagnetAndNegiLastFiveSecondsThenEnd()
	{
		using var g = Stage();
		g.Run("hit PlayerTop magnet\nhit PlayerTop negi\nframes 1");
		// Both pickups play their sounds, attach their effects under PlayerTop at local zero and
		// are destroyed.
		Assert.True(Sounding("se_magnet") && Sounding("se_mitem"));
		Assert.Equal(Vector3.zero, Game.Obj("PlayerTop/magnetEff(Clone)").transform.localPosition);
		Assert.Equal(Vector3.zero, Game.Obj("PlayerTop/negiEff(Clone)").transform.localPosition);
		Assert.Null(Game.Obj("magnet"));
		Assert.Null(Game.Obj("negi"));
		// 291 frames after the pickup both effects are still on; at 306 frames, past 300 = 5 s,
		// both are off.
		g.Run("frames 290");
		Assert.True(Gs.isMagnet && Gs.isMagic);
		g.Run("frames 15");
		Assert.False(Gs.isMagnet || Gs.isMagic);
	}

	[Fact]
	public void DarumaAndTuraraHitThePlayer()
	{
		using var g = Stage();
		var rest = Game.Obj("YureCam").transform.localPosition;
		// The player moves at 20 when hit. The hit zeroes its velocity, plays se_yukihit, starts
		// the shake and spawns darumaPar at (45, 3, -11).
		g.Run("velocity PlayerTop 20 0\nhit PlayerTop daruma\nframes 1");
		Assert.True(Sounding("se_yukihit"));
		Assert.Equal(new Vector3(45, 3, -11), Pos("darumaPar(Clone)"));
		Assert.True(Game.Get<camVib>("YureCam").vibFlag);
		Assert.Equal(Vector2.zero, Game.Get<Rigidbody2D>("PlayerTop").velocity);
		Assert.Null(Game.Obj("daruma"));

		// the second hit comes while the camera still shakes from the first
		g.Run("frames 5\nvelocity PlayerTop 20 0\nhit PlayerTop turara\nframes 1");
		Assert.True(Sounding("se_yukihit"));
		Assert.Equal(new Vector3(55, 7, -11), Pos("turaraPar(Clone)"));
		Assert.True(Game.Get<camVib>("YureCam").vibFlag);
		Assert.Equal(Vector2.zero, Game.Get<Rigidbody2D>("PlayerTop").velocity);
		Assert.Null(Game.Obj("turara"));
		g.Run("frames 30");
		// 30 frames later the shake has ended and YureCam is back at the local position read
		// before the first hit.
		Assert.Equal((false, rest), (Game.Get<camVib>("YureCam").vibFlag, Game.Obj("YureCam").transform.localPosition));
	}

	[Fact]
	public void AStageWithoutAGoalStillRunsItsHudAndDialogs()
	{
		using var g = new Game().Register().Run("scene sc1");
		// The goal is turned off before the first frame; pausing after GO still grows the pause
		// dialog to full scale and logs no exception.
		Game.Obj("goalPointP").SetActive(false);
		g.Run("frames 200\ncall CanvasGameUI OnClickPause\nframes 10");
		Assert.Equal(1f, Game.Obj("PauseDialog").transform.localScale.x);
		Assert.DoesNotContain("Exception", g.Log.ToString());
	}

	[Fact]
	public void TuraraFallsWithinItsDistanceAndGoesOnLeavingTheDeadZone()
	{
		using var g = Stage();
		// Two frames at x 49, height 2, leave the turara held kinematic and silent.
		g.Run("move PlayerTop 49 2\nframes 2");
		Assert.True(Game.Get<Rigidbody2D>("turara").isKinematic);
		Assert.False(Sounding("se_turara"));
		// Once the player has been at x 51 the turara sounds and falls, and it keeps falling after
		// the player is back at x 40.
		g.Run("move PlayerTop 51 -3\nframes 1\nmove PlayerTop 40 2\nframes 1");
		Assert.True(Sounding("se_turara"));
		Assert.False(Game.Get<Rigidbody2D>("turara").isKinematic);
		// Leaving a checkpoint's collider does nothing, while leaving the dead zone's destroys the
		// turara.
		g.Run("hit turara checkPoint2 exit\nframes 1");
		Assert.NotNull(Game.Obj("turara"));
		g.Run("hit turara DeadZone exit\nframes 1");
		Assert.Null(Game.Obj("turara"));
	}

	[Fact]
	public void YukidamaRollsWithinItsDistanceAndGoesAfterASecondStoppedInAll()
	{
		using var g = Stage();
		// At x 64 the snowball is still held, and x 66 releases it.
		g.Run("move PlayerTop 64 2\nframes 2");
		Assert.True(Game.Get<Rigidbody2D>("yukidama").isKinematic);
		// released, then stopped 0.6 s, rolling 0.5 s, stopped 0.4 s more
		g.Run("move PlayerTop 66 2\nframes 36\nvelocity yukidama 3 0\nframes 30\nvelocity yukidama 0 0\nframes 22");
		Assert.False(Game.Get<Rigidbody2D>("yukidama").isKinematic);
		Assert.NotNull(Game.Obj("yukidama"));
		Assert.Null(Game.Obj("darumaPar(Clone)"));
		// Six more stopped frames make 64, so it is destroyed and darumaPar appears at (70, 4,
		// -11).
		g.Run("frames 6");
		Assert.Null(Game.Obj("yukidama"));
		Assert.Equal(new Vector3(70, 4, -11), Pos("darumaPar(Clone)"));
	}

	[Fact]
	public void DeadZoneAndTerrainRestartWithALifeAndHalfTheCoinsLess()
	{
		using var g = Stage();
		// Gold, silver and bronze start at 1 each, coin1 makes bronze 2 and the total 4, and
		// checkPoint0 becomes the restart point.
		g.Run("hit PlayerTop coinGold\nhit PlayerTop coinSilver\nhit PlayerTop coinBronze\nhit PlayerTop coin1\nhit PlayerTop checkPoint0");
		g.Run("move PlayerTop 30 -15\nhit PlayerTop DeadZone\nframes 1");
		// The restart puts the player at checkpoint 0's (21.5, 2) and halves each kind: 1→0, 1→0,
		// 2→1, total 1.
		Assert.Equal(new Vector3(21.5f, 2, 0), Pos("PlayerTop"));
		Assert.Equal((2, 1, 0, 0, 1), (Gs.Life, Gs.Coin, Gs.CoinG, Gs.CoinS, Gs.CoinC));
		Assert.Equal(("0000", "0001", "1"), (Game.Text("LabelCoinGold"), Game.Text("LabelCoinBronze"), Game.Text("Canvas/CoinText")));
		// Life 2 hides the third icon.
		Assert.False(Game.Active("Life2"));
		Assert.True(Game.Active("Life1"));

		// Contact begins here; 119 stays with a frame each make 119 frames, one short of 2 s at 60
		// frames a second.
		g.Run("move PlayerTop 28 0\nhit PlayerTop terrain");
		for (int i = 0; i < 119; i++) g.Run("hit PlayerTop terrain stay\nframes 1");
		Assert.Equal(2, Gs.Life);
		// The 120th frame of contact restarts the player with another life lost, back at (21.5,
		// 2).
		g.Run("hit PlayerTop terrain stay\nhit PlayerTop terrain stay\nframes 1");
		Assert.Equal(1, Gs.Life);
		Assert.Equal(new Vector3(21.5f, 2, 0), Pos("PlayerTop"));
		Assert.False(Game.Active("Life1"));
	}

	[Fact]
	public void OnlyUnbrokenTerrainContactRestartsAndNoneAfterTheGoal()
	{
		using var g = Stage();
		// a new terrain contact starts the two seconds again; any other contact stops them
		g.Run("hit PlayerTop terrain");
		for (int i = 0; i < 100; i++) g.Run("hit PlayerTop terrain stay\nframes 1");
		g.Run("hit PlayerTop terrain");
		for (int i = 0; i < 100; i++) g.Run("hit PlayerTop terrain stay\nframes 1");
		// Touching coin2 breaks the contact, so 125 later stay frames with no new entry count for
		// nothing.
		g.Run("hit PlayerTop coin2");
		for (int i = 0; i < 125; i++) g.Run("hit PlayerTop terrain stay\nframes 1");
		Assert.Equal(3, Gs.Life);

		// After the goal, the dead zone takes no life.
		g.Run("hit PlayerTop goalPointP\nhit PlayerTop DeadZone\nframes 1");
		Assert.Equal(3, Gs.Life);
	}

	[Fact]
	public void ReverseSensorCountsThreeSecondsDownAndRestarts()
	{
		using var g = Stage();
		// Half a second of head contact shows 2.50 on the restart count, with the restart label.
		g.Run("hit PlayerTop checkPoint0\nmove PlayerTop 30 2\nhit PlayerHead terrain\nframes 30");
		Assert.True(Game.Active("CountDownReStart"));
		Assert.Equal(("再スタートまで", "2", "50"), (Game.Text("LabelReStart"), Game.Text("TextCountDownReStartSecond"), Game.Text("TextCountDownReStartMiriSecond")));
		// Leaving the terrain hides the count and empties ReStartCount.
		g.Run("hit PlayerHead terrain exit\nframes 1");
		Assert.False(Game.Active("CountDownReStart"));
		Assert.Equal("", Gs.ReStartCount);

		// entered again the count starts from 3 and a restart comes at zero
		g.Run("hit PlayerHead terrain\nframes 170");
		// 170 frames is under 3 s at 60 frames a second, so no life is lost yet, and 11 more pass
		// 180.
		Assert.Equal(3, Gs.Life);
		g.Run("frames 11");
		Assert.Equal(2, Gs.Life);
		Assert.Equal(new Vector3(21.5f, 2, 0), Pos("PlayerTop"));
		Assert.False(Game.Active("CountDownReStart"));
	}

	[Fact]
	public void TheLastLifeWarnsOfGameOverAndItsLossIsGameOverOnce()
	{
		using var g = Stage();
		// Two dead-zone hits in one frame take two lives, so the head count's label warns of game
		// over instead of a restart.
		g.Run("hit PlayerTop DeadZone\nhit PlayerTop DeadZone\nhit PlayerHead terrain\nframes 2");
		Assert.Equal("ゲームオーバーまで", Game.Text("LabelReStart"));
		// 180 frames later the last life goes: Life0 hides, the state reaches GAMEOVER or beyond,
		// and the count closes.
		g.Run("frames 180");
		Assert.Equal((0, false), (Gs.Life, Game.Active("Life0")));
		Assert.True(Gs.state >= GameSystemController.State.GAMEOVER, Gs.state.ToString());
		Assert.False(Game.Active("CountDownReStart"));
		// A further dead-zone hit leaves Life at 0, and the game-over label shows.
		g.Run("hit PlayerTop DeadZone\nframes 10");
		Assert.Equal(0, Gs.Life);
		Assert.True(Game.Active("LabelGameOver0"));
	}

	[Fact]
	public void CameraZoomsWithTheHeightAndFollowsThePlayer()
	{
		using var g = Stage();
		var cam = Game.Get<Camera>("YureCam");
		var snow = Game.Get<ParticleSystem>("SnowSpray");
		// At height 2 the target size, 10 + 2 / 2 = 11, is already reached.
		Assert.Equal(11f, cam.orthographicSize, 2);	// 2 over the terrain
		Assert.False(snow.isPlaying);
		g.Run("move PlayerTop 10 8\nframes 1");
		// One frame at height 8 moves the size a tenth of the way from 11 to 14: 11 + 0.3 = 11.3.
		Assert.Equal(11.3f, cam.orthographicSize, 3);	// a tenth of the way to 10 + 8 / 2
		Assert.Equal(new Vector3(17.3f, 11.58f, -15), Pos("CameraRig"));
		g.Run("frames 60");
		Assert.Equal(14f, cam.orthographicSize, 1);
		// After 60 frames the size is about 14, and the rig sits 8 ahead of and 4 above the player
		// at (10, 8).
		Assert.Equal(new Vector3(18, 12, -15), Pos("CameraRig"));

		// under 0.5 the snow runs (and the player is told it is on the ground); it stops a second after
		g.Run("move PlayerTop 20 0.3\nframes 1");
		// At height 0.3 the snow spray starts and DashFlg is set in the same frame.
		Assert.True(snow.isPlaying && Gs.DashFlg);
		g.Run("move PlayerTop 20 3\nframes 55");
		// At height 3 DashFlg clears at once, but the spray keeps on through 55 frames and is off
		// by 65.
		Assert.True(snow.isPlaying);
		Assert.False(Gs.DashFlg);
		g.Run("frames 10");
		Assert.False(snow.isPlaying);
	}
}
