/*
 * Checks the Login screen. The nickname field shows the first entry of the global name list, and
 * refresh changes it. Start loads Stage_1. The list's first name varies between calls. The
 * feedback button opens its window only when the service flag is set. Taps, pause, resume and quit
 * are recorded as analytics events in a fixed order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LoginTests : Play
{
	[Fact]
	public void OpensOnLoginWhereRefreshGivesAnotherNicknameAndStartOpensTheArena()
	{
		Assert.Equal("Login", Engine.Scene);
		var seen = new HashSet<string>();
		for (int i = 0; i < 5; i++)
		{
			Assert.Equal(Global.inst.randomNameList[0], Text("Canvas/Login/nickName"));
			seen.Add(Text("Canvas/Login/nickName"));
			Click("Canvas/Login/refreshBtn");
		}
		// Five refreshes with seed 7 must give at least two different names; repeated picks are
		// allowed.
		Assert.True(seen.Count > 1);
		Click("Canvas/Login/start");
		Assert.Equal("Stage_1", Engine.Scene);
	}

	[Fact]
	public void AnyNameCanStartTheListOfAtLeastEight()
	{
		var firsts = new HashSet<string>();
		for (int i = 0; i < 200; i++)
		{
			List<string> names = Global.inst.getAllCarName();
			Assert.True(names.Count >= 8);
			firsts.Add(names[0]);
		}
		Assert.Contains("Spin Sally", firsts);
		// 200 draws must reach exactly 12 distinct first names.
		Assert.Equal(12, firsts.Count);
	}

	[Fact]
	public void FeedbackOpensTheCommunityWindowOnlyWhenKTPlayIsAvailable()
	{
		Click("Canvas/Login/wanjiafkBtn");
		Assert.Equal(0, KTPlay.Shown);
		KTPlay.Available = true;
		Click("Canvas/Login/wanjiafkBtn");
		Assert.Equal(1, KTPlay.Shown);
	}

	[Fact]
	public void TheSessionLevelTapsPauseResumeAndQuitAreReportedInOrder()
	{
		// Three taps at fixed screen points record session start, level start and level finish, in
		// that order.
		Engine.Tap(400, 150);
		Engine.Tap(400, 350);
		Engine.Tap(100, 250);
		Engine.Pause(true);
		Engine.Pause(false);
		Engine.Quit();
		Assert.Equal(new[] { "session start, app key \"app key\", channel \"App Store\"", "StartLevel \"your level name\"",
			"FinishLevel \"your level name\"", "pause", "resume", "quit" }, Umeng.Analytics.Events);
	}
}
