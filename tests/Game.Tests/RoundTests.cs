/*
 * Exercises a started round: spawning, the countdown, AI decisions, collisions, self-outs, kill
 * credit and the camera. Every test begins after StartRound. Most then call Only to strip the
 * arena down to chosen cars at fixed poses, advance time, and read positions, velocities, child
 * objects such as halo or effect clones, and the scoring singletons. The AI tests either replace a
 * car's config or call its private decision method through reflection, seeding Unity's random
 * generator so that each roll is known.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using EC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests : Play
{
	public RoundTests() => StartRound();

	static EnemyCar Enemy(int id) => (EnemyCar)GameMgr.inst.getCar(id);

	[Fact]
	public void EightCarsStartAtFreeSpawnPointsWithHalosNamesAndAiConfigs()
	{
		// Car ids start at 10000: the first car is the player and the next seven are enemies.
		Car[] cars = Enumerable.Range(10000, 8).Select(GameMgr.inst.getCar).ToArray();
		Assert.IsType<PlayerCar>(cars[0]);
		var spawns = Enumerable.Range(1, 8).Select(i => (Vector2)GameObject.Find("spawnEnemyPoint" + i).transform.position).ToList();
		// Counting distinct positions that are spawn points must give 8, so no two cars share a
		// point.
		Assert.Equal(8, cars.Select(c => (Vector2)c.transform.position).Distinct().Count(p => spawns.Contains(p)));
		Assert.All(cars, c => Assert.NotNull(c.transform.FindChild("halo")));
		Assert.Equal(Enumerable.Range(0, 8).Select(i => Global.inst.randomNameList[i]), cars.Select(c => c.carName));
		Assert.All(cars.Skip(1), c => Assert.Equal(5, ((EnemyCar)c).groupAiConfig.paramDict.Count));
		Assert.NotNull(GameObject.Find("BattleBackGropundSound(Clone)"));
	}

	[Fact]
	public void TheHaloHoldsTheCarStillWhileTheHudCountsDownThenSpeedRampsToTheCap()
	{
		PlayerCar car = Player;
		Vector3 start = car.transform.position;
		Image count = Hud("numImg").GetComponent<Image>();
		var shown = new List<string>();
		var speeds = new List<float>();
		// Steps frame by frame until 5 s of game time. It records each change of the countdown
		// image and checks that the car has not moved while its halo exists.
		while (Time.time < 5)
		{
			string now = count.IsActive() ? count.sprite.name : "hidden";
			if (shown.LastOrDefault() != now) shown.Add(now);
			if (car.transform.FindChild("halo") != null) Assert.Equal(start, car.transform.position);
			else speeds.Add(Speed(car));
			Engine.Frame();
		}
		Assert.Equal(new[] { "text_jishi_03", "text_jishi_02", "text_jishi_01", "text_jishi_go", "hidden" }, shown);
		// Speeds are only sampled once the halo is gone. Samples 10, 40 and 70 must rise, and the
		// last one may exceed maxSpeed by at most one fixed step of force.
		Assert.True(speeds[10] < speeds[40] && speeds[40] < speeds[70]);
		Assert.InRange(speeds.Last(), car.maxSpeed, car.maxSpeed + car.force * Time.fixedDeltaTime);
	}

	[Fact]
	public void AnAiCarActsFromTheBandOfWhatItsProbeMeets()
	{
		EnemyCar car = Enemy(10001);
		// Turn builds a record with a probe distance, a left share and a left angle, and gives the
		// rest to going straight. Only band 1 turns; bands 2 to 5 go straight.
		AICarParam Turn(int distance, float left, float angle) =>
			new AICarParam { carDistance = distance, carleftProbability = left, carLeftAngle = angle, carthroughProbability = 100 - left };
		var straight = new List<AICarParam> { Turn(0, 0, 0), Turn(0, 0, 0), Turn(0, 0, 0) };
		car.groupAiConfig = new GroupAIConfig { paramDict = new Dictionary<int, List<AICarParam>> {
			[1] = new List<AICarParam> { Turn(4, 100, 90), Turn(4, 100, 180), Turn(4, 100, 45) }, [2] = straight, [3] = straight, [4] = straight, [5] = straight } };
		Only(new Car[] { car, Player }, 6, 0, 270, -6, -10, 0);
		Engine.Run(2.5f);
		// The first band-1 record adds 90 degrees: 270 + 90 wraps to 0.
		Assert.Equal(0, Heading(car), 1);
		car.transform.position = new Vector3(0, 13, -3);
		Engine.Run(2.5f);
		// Moved to (0, 13), the car uses the next record and adds 180: 0 + 180 = 180.
		Assert.Equal(180, Heading(car), 1);
		car.transform.position = new Vector3(0, 0, -3);
		car.transform.eulerAngles = Vector3.zero;
		Player.transform.position = new Vector3(0, 2.5f, -3);
		Player.transform.eulerAngles = Vector3.zero;
		Engine.Run(1.2f);
		// With the player 2.5 ahead, the car uses the third record and turns 45 from 0.
		Assert.Equal(45, Heading(car), 1);
	}

	[Fact]
	public void EachAiBandIsAsWideAsItsShare()
	{
		EnemyCar car = Enemy(10001);
		Only(new Car[] { car, Player }, 0, 0, 0, 10, 0, 0);
		car.sprintCD = 0;
		var config = new AICarParam { carleftProbability = 10, carLeftAngle = 10, carrightProbability = 20, carRightAngle = 20,
			carthroughProbability = 30, carsprintProbability = 15, carTracePlayerProbability = 15, carTraceSpawnProbability = 10, carSpawnIndex = 1 };
		MethodInfo decide = typeof(EnemyCar).GetMethod("handleAIImp", BindingFlags.NonPublic | BindingFlags.Instance);
		var bands = new Dictionary<string, int>();
		for (int roll = 1; roll <= 100; roll++)
		{
			// Finds the first seed whose first Range(1, 101) draw equals roll, then reseeds, so
			// handleAIImp sees each roll from 1 to 100 exactly once.
			int seed = Enumerable.Range(0, 100000).First(s => { UnityEngine.Random.InitState(s); return UnityEngine.Random.Range(1, 101) == roll; });
			UnityEngine.Random.InitState(seed);
			car.transform.eulerAngles = Vector3.zero;
			car.isSprint = false;
			decide.Invoke(car, new object[] { config });
			// Passing true to DOKill completes any running rotation tween, so the final heading
			// can be read at once.
			car.transform.DOKill(true);
			float h = (float)System.Math.Round(Heading(car));
			// The heading identifies the outcome. Left adds 10, giving 10. Right subtracts 20,
			// giving 340. Tracing the player at (10, 0) gives 270. Tracing the spawn point gives
			// 149 after rounding. Otherwise the sprint flag tells sprint from straight.
			string band = h == 10 ? "left" : h == 340 ? "right" : h == 270 ? "player" : h == 149 ? "spawn" : car.isSprint ? "sprint" : "straight";
			bands[band] = bands.GetValueOrDefault(band) + 1;
		}
		// The shares add up to 100, so each band must catch exactly as many rolls as its
		// probability.
		Assert.Equal(new[] { 10, 20, 30, 15, 15, 10 }, new[] { "left", "right", "straight", "sprint", "player", "spawn" }.Select(b => bands.GetValueOrDefault(b)));
	}

	[Fact]
	public void EveryAiRecordIsUsed()
	{
		var used = new HashSet<Dictionary<int, List<AICarParam>>>();
		for (int i = 0; i < 30; i++)
		{
			GameMgr.inst.spawnEnemy(10001);
			used.Add(Enemy(10001).groupAiConfig.paramDict);
		}
		// HashSet compares the dictionaries by reference, so 3 distinct instances across 30
		// respawns means every record was picked.
		Assert.Equal(3, used.Count);
	}

	[Fact]
	public void CarsTradeSpeedAHardHitDizzies_WallsBounce_AndThePlayersHitsSoundAndShake()
	{
		PlayerCar player = Player;
		EnemyCar enemy = Enemy(10001);
		// The player sits at the origin facing right (270). The enemy sits 2.5 to its right facing
		// left (90), so the enemy's sprint drives into the player.
		Only(new Car[] { player, enemy }, 0, 0, 270, 2.5f, 0, 90);
		enemy.sprint();
		Assert.Equal("collisiontexture_00", FirstSprite(player, "xuanyun(Clone)"));
		Engine.Run(0.1f);
		// The player is pushed left faster than 4, and the enemy rebounds to the right.
		Assert.True(Velocity(player).x < -4 && Velocity(enemy).x > 0);
		Assert.NotNull(player.transform.FindChild("xuanyun(Clone)"));
		Assert.Null(enemy.transform.FindChild("xuanyun(Clone)"));
		Assert.True(Exists("CarCollisionSound(Clone)"));
		Transform camera = Camera.main.transform;
		// The camera's follow point would be the player's x clamped to -6..6 and y 0. A camera
		// away from that point shows the shake.
		Assert.NotEqual(new Vector2(Mathf.Clamp(player.transform.position.x, -6, 6), 0), new Vector2(camera.position.x, camera.position.y));

		Engine.Run(2);
		// Placed near the top wall and moving up at 2, the car's velocity turns downward within
		// 0.3 s.
		player.transform.position = new Vector3(-5, 16.5f, -3);
		player.transform.eulerAngles = Vector3.zero;
		player.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 2);
		Engine.Run(0.3f);
		Assert.True(Velocity(player).y < 0);
		Assert.Equal("play", GameObject.Find("WallTop").GetComponent<Animator>().state);
		Assert.True(Exists("WallCollisionSound(Clone)"));

		// A car still in its halo takes at least replaceSpeed from the car that runs into it, which goes on.
		GameMgr.inst.spawnEnemy(10003);
		EnemyCar still = Enemy(10003);
		// Placed 2 units below the player, which is now moving down after the wall bounce, so the
		// player runs into it.
		still.transform.position = player.transform.position + new Vector3(0, -2, 0);
		Engine.Run(0.2f);
		Assert.True(Velocity(player).y < 0 && Velocity(still).y < -1.8f);
	}

	[Fact]
	public void DrivingOffAloneIsASelfOut_TheNameFades_TheCarDiesAndRespawns()
	{
		PlayerCar car = Player;
		Only(new Car[] { car }, 10, 0, 270);
		float start = Time.time;
		Assert.Equal("DieTexture_00", FirstSprite(car, "DieEffect(Clone)"));
		// Runs up to 1.5 s after the start, whatever time FirstSprite has already used.
		Engine.Run(start + 1.5f - Time.time);
		Assert.Equal(1, Balance.inst.suicideKillDict[10000]);
		Assert.True(Exists("DieSound(Clone)"));
		Assert.NotNull(car.transform.FindChild("DieEffect(Clone)"));
		// A name alpha between 0.01 and 0.9 means the fade is partway through.
		Assert.InRange(Engine.Gui.Single(l => l.text == car.carName).color.a, 0.01f, 0.9f);
		Engine.Run(2);
		Assert.Equal(0, Engine.Gui.Single(l => l.text == car.carName).color.a);
		Assert.Equal("DieTexture_03", car.transform.FindChild("DieEffect(Clone)").GetComponent<SpriteRenderer>().sprite.name);
		Engine.Run(2);
		// Unity's overloaded == makes a destroyed car compare equal to null.
		Assert.True(car == null);
		Engine.Run(5);
		Assert.NotNull(Player.transform.FindChild("halo"));
		// A self-out scores no points for anyone.
		Assert.All(GameMgr.inst.playerScoreRank, r => Assert.Equal(0, r.score));
	}

	[Fact]
	public void APushOffCreditsTheAttacker()
	{
		PlayerCar player = Player;
		EnemyCar enemy = Enemy(10002);
		// Both cars face right, with the player 2 behind, so the player's sprint shoves the enemy
		// off.
		Only(new Car[] { player, enemy }, 8.5f, 0, 270, 10.5f, 0, 270);
		player.sprint();
		Engine.Run(1);
		Assert.Equal(1, player.killNum);
		Assert.Equal(new ScoreRank { playerID = 10000, score = 1 }, Balance.inst.carKillScore[0]);
		Assert.Equal(player.carName, Honors.inst.honors.Single().honorObj.transform.FindChild("KillName").GetComponent<Text>().text);
		Assert.NotNull(Hud("KillParent/Kill_1(Clone)"));
		Assert.True(Exists("ScoreSound(Clone)"));
		Engine.Run(3);
		Assert.Equal(new ScoreRank { playerID = 10000, score = 1 }, GameMgr.inst.playerScoreRank[0]);
		// The enemy's fall was credited as a kill, so no self-out is counted for it.
		Assert.Equal(0, Balance.inst.suicideKillDict[10002]);
		// The player followed it off within collisionInterval of their last bump: the enemy's kill.
		Assert.Equal(enemy.carName, Honors.inst.honors.Last().honorObj.transform.FindChild("KillName").GetComponent<Text>().text);
	}

	[Fact]
	public void TheCameraFollowsThePlayerWithinItsBorders()
	{
		PlayerCar player = Player;
		Only(new Car[] { player }, 3, 2, 0);
		Transform camera = Camera.main.transform;
		// Inside the borders the camera sits exactly on the player.
		Assert.Equal(player.transform.position.x, camera.position.x);
		Assert.Equal(player.transform.position.y, camera.position.y);
		player.transform.position = new Vector3(11, 17, -3);
		Engine.Frame();
		// At (11, 17) the camera is clamped to x 6 and y 8.
		Assert.Equal(new Vector2(6, 8), (Vector2)camera.position);
	}
}
