// The rules the jobs rest on that need no server.
using UnityEngine;

public class RulesTests
{
	[Fact]
	public void UserNamesTakeHiraganaKatakanaLettersAndDigitsOnly()
	{
		var c = new RegistUserNameController();
		Assert.All(new[] { "ゆきだるま", "ユキダルマ", "Yuki2016", "ゆきユキyuki" }, n => Assert.True(c.CheckName(n), n));
		Assert.All(new[] { "", "雪", "yuki!", "yu ki", "ゆき@" }, n => Assert.False(c.CheckName(n), n));
	}

	[Fact]
	public void SerialsNeedTenCharactersMixingLettersAndDigits()
	{
		var s = new SerialInput();
		Assert.True(s.CheckSerial("ABC1234567"));
		Assert.All(new[] { "ABCDEFGHIJ", "0123456789", "ABC12345", "" }, x => Assert.False(s.CheckSerial(x), x));
	}

	[Fact]
	public void ClearTimesDivideIntoMinutesSecondsAndHundredths()
	{
		var h = new HttpConnector();
		// Hundredths are cut, not rounded: 0.995 s gives 99, and 59.995 s stays in minute 0
		// instead of rolling over.
		Assert.Equal(new[] { 0, 0, 99 }, h.getDivideTime(0.995f));
		Assert.Equal(new[] { 0, 59, 99 }, h.getDivideTime(59.995f));
		Assert.Equal(new[] { 1, 0, 0 }, h.getDivideTime(60f));
		Assert.Equal(new[] { 2, 5, 50 }, h.getDivideTime(125.5f));
	}

	[Fact]
	public void JsonParamsAreReadFromStaminaAnswers()
	{
		var h = new HttpConnector();
		// The value comes back as text whether the answer is an array of one object or a bare
		// object, and whether it is quoted or a number.
		Assert.Equal("7", h.getJsonParam("[{\"befor_stamina\":\"7\",\"last_ecovery_time\":\"2026-12-18 12:00:00\"}]", "befor_stamina"));
		Assert.Equal("3", h.getJsonParam("{\"a\":1,\"befor_stamina\":3}", "befor_stamina"));
	}

	[Fact]
	public void AllFourCheckpointsAreNeededAndDroppedCoinsHalveEachKind()
	{
		Engine.Reset();
		var gs = new GameObject("GameSystemController").AddComponent<GameSystemController>();
		Engine.Frame();
		gs.CoinC = 3; gs.CoinS = 5; gs.CoinG = 1; gs.Coin = 9;
		// Slot 4 is outside the four, so checkPointGet stays false until slot 3 is set, and slot 3
		// then stores the coin total 9.
		for (int i = 0; i < 3; i++) gs.checkPointSet(i);
		gs.checkPointSet(4);
		Assert.False(gs.checkPointGet());
		gs.checkPointSet(3);
		Assert.True(gs.checkPointGet());
		Assert.Equal(9, gs.ChkPt[3].Coin);
		gs.coinDrop();
		// Each kind halves by integer division (3→1, 5→2, 1→0) and the total becomes their sum, 3,
		// not 9 / 2.
		Assert.Equal((1, 2, 0, 3), (gs.CoinC, gs.CoinS, gs.CoinG, gs.Coin));
		Engine.Reset();
	}
}
