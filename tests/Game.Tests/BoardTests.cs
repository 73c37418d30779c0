/*
 * Checks a round that has just started: the countdown and kill ranking board, honor entries that
 * stack and expire, a panel opened and closed by its type, and the scaling and rounding helpers.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoardTests : Play
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts from its own freshly started
	/// round.
	/// </summary>
	public BoardTests() => StartRound();

	[Fact]
	public void TheClockCountsDownAndTheRankingListsNamesByScoreWithThePlayerInGreen()
	{
		Assert.Equal("3：00", Text("CountDownText"));
		// Car 10003 scores twice and 10000, the name the results panel shows as the player's,
		// once, so they lead with kill counts 2 and 1 and the player's row is index 1.
		GameMgr.inst.addScore(10003);
		GameMgr.inst.addScore(10003);
		GameMgr.inst.addScore(10000);
		Engine.Run(10.5f);
		// 169.5 seconds are left and 2：50 is shown, so the half second is not dropped.
		Assert.Equal("2：50", Text("CountDownText"));
		string[] names = Enumerable.Range(0, 8).Select(i => Text("Canvas/MainPanel/countImg/nameParent/name" + i)).ToArray();
		Assert.Equal(new[] { Global.inst.getCarName(10003), Global.inst.getCarName(10000) }, names.Take(2));
		Assert.Equal(8, names.Distinct().Count());
		Assert.Equal(new[] { "2", "1", "0" }, Enumerable.Range(0, 3).Select(i => Text("Canvas/MainPanel/countImg/killParent/killNum" + i)));
		Assert.Equal(Color.green, GameObject.Find("Canvas/MainPanel/countImg/killParent/killNum1").GetComponent<Text>().color);
		Assert.Equal(Color.white, GameObject.Find("Canvas/MainPanel/countImg/nameParent/name0").GetComponent<Text>().color);
	}

	[Fact]
	public void HonorsStackUnderTheirParentExpireAndTheRestCloseUp()
	{
		Honors.inst.pushHonor(10001, 1, 10002, 2);
		Engine.Run(2);
		Honors.inst.pushHonor(10003, 3, 10004, 4);
		GameObject[] entries = Honors.inst.honors.Select(h => h.honorObj).ToArray();
		// The second entry stacks 80 below the first.
		Assert.Equal(new[] { 400f, 320f }, entries.Select(e => e.transform.position.y));
		Assert.Equal(Global.inst.getCarName(10004), entries[1].transform.FindChild("BeKilledName").GetComponent<Text>().text);
		Assert.Equal("head_4", entries[1].transform.FindChild("BeKilledImg").GetComponent<Image>().sprite.name);
		// By now the first entry is 5.5 seconds old and gone, and the second, 3.5 seconds old, has
		// moved up into its place.
		Engine.Run(3.5f);
		Assert.True(entries[0] == null);
		Assert.Equal(400f, entries[1].transform.position.y);
		Engine.Run(2);
		Assert.Empty(Honors.inst.honors);
	}

	[Fact]
	public void UiOpensAndClosesAPanelByItsType()
	{
		UI.inst.open<BalancePanel>();
		Engine.Frame();
		GameObject opened = GameObject.Find("Canvas/BalancePanel(Clone)");
		Assert.Equal(Global.inst.getCarName(10000), opened.transform.FindChild("myselfBG/myNameText").GetComponent<Text>().text);
		UI.inst.close<BalancePanel>();
		Engine.Frame();
		Assert.True(opened == null);
		Assert.True(Balance.inst.balanceObj != null);
	}

	[Fact]
	public void UiUtilScalesByScreenWidthAndRoundsHalvesAwayFromZero()
	{
		Screen.width = 1080;
		Assert.Equal(1.5f, UIUtil.getReferenceResolutionScale());
		Rect r = new Rect(2, 4, 10, 20).scaleRect();
		Assert.Equal(new[] { 3f, 6f, 15f, 30f }, new[] { r.xMin, r.yMin, r.width, r.height });
		Assert.Equal(new Vector2(720, 1280), UIUtil.getScreenResolution());
		// Halves go away from zero, where Math.Round's default would give 2 and -2.
		Assert.Equal(new[] { 3, -3, 2, -2, 3, -3 }, new[] { 2.5f, -2.5f, 2.4f, -2.4f, 2.6f, -2.6f }.Select(f => f.roundToInt()));
		Assert.True(typeof(PlayerCar).IsSameOrSubclassOf(typeof(Car)) && typeof(Car).IsSameOrSubclassOf(typeof(Car)));
		Assert.False(typeof(Car).IsSameOrSubclassOf(typeof(PlayerCar)));
	}
}
