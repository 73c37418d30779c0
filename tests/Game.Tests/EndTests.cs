/*
 * Checks the end of a round cut to two seconds: the controls are hidden, the results panel is
 * filled from kill, streak and suicide counts, and its again and back buttons restart the stage or
 * return to login.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndTests : Play
{
	public EndTests()
	{
		StartRound();
		// The round lasts two seconds, so Run(3) in each test passes its end.
		GameMgr.inst.duration = 2;
	}

	/// <summary>
	/// Gives null when the path is not found, which is how a missing second digit image shows up.
	/// </summary>
	static string Sprite(string path) => GameObject.Find("Canvas/BalancePanel(Clone)/" + path)?.GetComponent<Image>().sprite.name;
	static string Panel(string path) => Text("Canvas/BalancePanel(Clone)/" + path);

	[Fact]
	public void TheRoundEndsWithTheControlsHiddenAndTheResultsPanelFilled()
	{
		for (int i = 0; i < 12; i++) Balance.inst.addKillNum(10002);
		Balance.inst.addContinueKillNum(10003, 3);
		Balance.inst.addSuicideNum(10004);
		Engine.Run(3);
		Assert.True(GameMgr.inst.isGameOver);
		Assert.True(PlaySound.battleBackGroundSoundObj == null);
		Assert.Null(GameObject.Find("MoveJoystick"));
		Assert.Null(GameObject.Find("Canvas/MainPanel/sprintBtn"));
		Assert.True(Exists("BalanceSound(Clone)"));
		Assert.DoesNotContain(Engine.Gui, g => g.kind == "label");
		Assert.Equal(Global.inst.getCarName(10002), Panel("KillMvpBG/name"));
		// Twelve kills give one digit sprite per digit, num_1 then num_2; the count of 3 below
		// fills only the first.
		Assert.Equal(new[] { "num_1", "num_2" }, new[] { Sprite("KillMvpBG/konumimg"), Sprite("KillMvpBG/konumimg1") });
		Assert.Equal(Global.inst.getCarName(10003), Panel("bestimgBG/name"));
		Assert.Equal(new[] { "num_3", null }, new[] { Sprite("bestimgBG/konumimg"), Sprite("bestimgBG/konumimg1") });
		Assert.Equal(Global.inst.getCarName(10004), Panel("suicideBG/name"));
		Assert.Equal("num_1", Sprite("suicideBG/numImg"));
		Assert.Equal("head_" + GameMgr.inst.carPlayerIDIndex[10004], Sprite("suicideBG/head"));
		Assert.Equal(Global.inst.getCarName(10000), Panel("myselfBG/myNameText"));
		Assert.Equal(new[] { "0", Balance.inst.getPlayerRank().ToString(), "0", "0" },
			new[] { "konum", "paiming", "suicide", "sequenceKO" }.Select(t => Panel("myselfBG/" + t)));
	}

	[Fact]
	public void AgainStartsAFreshRoundAndBackReturnsToLogin()
	{
		GameMgr.inst.addScore(10001);
		Engine.Run(3);
		Click("Canvas/BalancePanel(Clone)/again");
		Engine.Frame();
		Assert.Equal("Stage_1", Engine.Scene);
		Assert.False(GameMgr.inst.isGameOver);
		Assert.Equal("3：00", Text("CountDownText"));
		Assert.All(GameMgr.inst.playerScoreRank, r => Assert.Equal(0, r.score));
		Assert.Equal(8, GameMgr.inst.carDict.Count);
		// The restarted round is cut to one second, so Run(2) ends it before the back button is
		// clicked.
		GameMgr.inst.duration = 1;
		Engine.Run(2);
		Click("Canvas/BalancePanel(Clone)/back");
		Engine.Frame();
		Assert.Equal("Login", Engine.Scene);
		Assert.Equal(Global.inst.randomNameList[0], Text("Canvas/Login/nickName"));
	}
}
