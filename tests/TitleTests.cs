// The Title scene's parts (stage start, hold to start, blinking and turning, capture, serial, scrolling text).
using UnityEngine;
using UnityEngine.UI;

public class TitleTests
{
	[Fact]
	public void StageStartLoadsTheFirstStage()
	{
		// One frame after StageStart the loaded level is sc1 and its game canvas exists.
		using var g = new Game().Run("scene Title\nframes 1\ncall Title StageStart\nframes 1");
		Assert.Equal("sc1", Application.loadedLevelName);
		Assert.NotNull(Game.Obj("CanvasGameUI"));
	}

	[Fact]
	public void HoldingCountsFramesFillsTheGaugeAndStartsAt180ButALooseFrameResets()
	{
		using var g = new Game().Run("scene Title\nframes 1");
		// Each held frame calls startFlgSet once, so 90 of them show 90 and fill the gauge to 90 /
		// 180 = 0.5.
		for (int i = 0; i < 90; i++) g.Run("call MainCheck startFlgSet\nframes 1");
		Assert.Equal("90", Game.Text("StartCount"));
		Assert.Equal(0.5f, Game.Get<Image>("Gauge").fillAmount, 3);
		// A single frame without the call drops the count back to 0.
		g.Run("frames 1");
		Assert.Equal("0", Game.Text("StartCount"));
		// 180 unbroken held frames start the stage.
		for (int i = 0; i < 180; i++) g.Run("call MainCheck startFlgSet\nframes 1");
		Assert.Equal("sc1", Application.loadedLevelName);
	}

	[Fact]
	public void StartButtonBlinksBetweenHalfAndFullAlphaAndTheImageTurns()
	{
		using var g = new Game().Run("scene Title\nframes 1");
		// Over 40 frames the lowest alpha seen falls between 0.44 and 0.5 and the highest between
		// 1 and 1.06.
		float min = 1, max = 0;
		for (int i = 0; i < 40; i++)
		{
			g.Run("frames 1");
			float a = Game.Get<Image>("start_Button").color.a;
			min = Math.Min(min, a); max = Math.Max(max, a);
		}
		Assert.InRange(min, 0.44f, 0.5f);
		Assert.InRange(max, 1f, 1.06f);
		// Loading turns 90 degrees a second, so after 41 frames at 60 frames a second it has
		// turned 61.5 degrees.
		Assert.Equal(90f * 41 / 60, Game.Obj("Loading").transform.eulerAngles.z, 2);
	}

	[Fact]
	public void AFingerCapturesTheScreenAndTheLabelFollowsItsPhase()
	{
		// Two frames after the touch begins, the label reads began and screenshot.png is in
		// persistentDataPath.
		using var g = new Game().Run("scene Title\nframes 1\nfinger began\nframes 2");
		Assert.Equal("began", Game.Text("CaptureLabel"));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "screenshot.png")));
		g.Run("finger moved\nframes 1");
		Assert.Equal("move", Game.Text("CaptureLabel"));
		g.Run("finger ended\nframes 1");
		Assert.Equal("end", Game.Text("CaptureLabel"));
	}

	[Fact]
	public void ASerialIsSentOnlyWhenValid()
	{
		// With an empty input the serial is refused and SerialDone stays off, while ABC1234567
		// passes and is sent.
		using var g = new Game().Run("scene Title\nframes 1\ncall Serial OnSubmit");
		Assert.Equal("INVALID TEXT DATA", Game.Text("errorText"));
		Assert.False(Game.Active("SerialDone"));
		g.Run("type Input ABC1234567\ncall Serial OnSubmit");
		Assert.Equal("SEND SERIAL TO SERVER", Game.Text("errorText"));
		Assert.True(Game.Active("SerialDone"));
	}

	[Fact]
	public void ScrollingTextMovesLeftAtItsSpeedAndComesBackOncePastThePanel()
	{
		using var g = new Game().Run("scene Title\nframes 10");
		var label = Game.Obj("NewsText").transform;
		// Ten frames move the label 10 to the left, one a frame; from -499.5 the next step passes
		// the panel and the label returns to 0.
		Assert.Equal(-10f, label.localPosition.x, 3);
		label.localPosition = new Vector3(-499.5f, 0, 0);
		g.Run("frames 1");
		Assert.Equal(0f, label.localPosition.x, 3);
	}
}
