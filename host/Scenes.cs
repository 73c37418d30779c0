// Stands in for the Unity editor's scene and prefab files: builds Login and Stage_1 with just the
// objects and components the scripts look up, the prefabs they load and blank placeholder art.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder makes objects with the names and parent chains that scripts find by name, so
/// renaming or moving one here changes what those lookups get.
/// </summary>
public static class Scenes
{
	/// <summary>Registers the layers, the art, the prefabs and the two scenes with the engine.</summary>
	public static void Register()
	{
		// Objects below read their layer numbers from Engine.Layers, so these must be set before
		// Prefabs and the scene builders run.
		Engine.Layers["DieLayer"] = 8;
		Engine.Layers["Obstacle"] = 9;
		Engine.Layers["CarLayer"] = 10;
		for (int i = 1; i <= 3; i++) Art("UI/CountDown/text_jishi_0" + i, 120, 160);
		Art("UI/CountDown/text_jishi_go", 240, 160);
		// Four frames per folder, for example "frameTexture/frameTexture_00" to
		// "frameTexture/frameTexture_03".
		foreach (string folder in new[] { "frameTexture", "DieTexture", "collisiontexture" })
			for (int i = 0; i < 4; i++) Art(folder + "/" + folder + "_0" + i);
		// While the flag is set, objects are prefabs that are never woken or run. finally clears
		// it even if Prefabs throws, so objects made afterwards are live.
		Engine.MakingPrefabs = true;
		try { Prefabs(); }
		finally { Engine.MakingPrefabs = false; }
		// Scenes are stored as builders that Engine.Load runs on every load, so each load makes
		// fresh objects.
		Engine.Scenes["Login"] = Login;
		Engine.Scenes["Stage_1"] = Stage;
	}

	/// <summary>
	/// The sprite is named by the last path segment. Only paths with a slash are registered as
	/// assets, so Art("car_001") gives a sprite used directly and never found by path.
	/// </summary>
	static Sprite Art(string path, float width = 64, float height = 64)
	{
		var sprite = new Sprite(path.Split('/').Last(), new Rect(0, 0, width, height));
		if (path.Contains('/')) Engine.Assets[path] = sprite;
		return sprite;
	}

	static GameObject Make(string name, GameObject parent, params Type[] types)
	{
		var go = new GameObject(name, types);
		// false keeps the child's local position, rotation and scale as set, instead of keeping
		// its world placement.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// UI objects get a RectTransform ahead of their other components.
	/// </summary>
	static GameObject Widget(string name, GameObject parent, params Type[] types) => Make(name, parent, types.Prepend(typeof(RectTransform)).ToArray());

	static T Get<T>(this GameObject go) => go.GetComponent<T>();

	static void Prefabs()
	{
		string[] cars = { "car_001", "car_002", "car_003", "car_004", "car_005", "car_006", "car_007", "car_008" };
		foreach (string name in cars)
		{
			// All eight car prefabs are EnemyCars that differ only in name and sprite.
			GameObject car = Make(name, null, typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(SpriteRenderer), typeof(Animator), typeof(EnemyCar));
			car.layer = Engine.Layers["CarLayer"];
			// A centred rectangle 1.2 wide and 1.8 long.
			car.Get<PolygonCollider2D>().points = new[] { new Vector2(-0.6f, -0.9f), new Vector2(0.6f, -0.9f), new Vector2(0.6f, 0.9f), new Vector2(-0.6f, 0.9f) };
			car.Get<SpriteRenderer>().sprite = Art(name);
			// The head child is turned 180 degrees about z; Show leaves it out of a car's parts.
			Make("head", car, typeof(SpriteRenderer)).transform.localEulerAngles = new Vector3(0, 0, 180);
			Engine.Assets["prefab/" + name] = car;
		}
		GameObject halo = Make("halo", null, typeof(SpriteRenderer), typeof(AutoDestroy));
		// The halo is given an AutoDestroy delayTime of 3.
		halo.Get<AutoDestroy>().delayTime = 3;
		Engine.Assets["prefab/halo"] = halo;
		Engine.Assets["prefab/DieEffect"] = Make("DieEffect", null, typeof(SpriteRenderer), typeof(PlayDieEffectFrame));
		Engine.Assets["prefab/xuanyun"] = Make("xuanyun", null, typeof(SpriteRenderer), typeof(PlayCollisionEffect), typeof(AutoDestroy));
		Engine.Assets["prefab/accelerate"] = Make("accelerate", null, typeof(SpriteRenderer), typeof(PlayFrameAnimation), typeof(AutoDestroy));
		// Ten kill effects, Kill_1 to Kill_10, each with a 300 by 100 image.
		for (int i = 1; i <= 10; i++)
		{
			GameObject kill = Widget("Kill_" + i, null, typeof(Image), typeof(AutoDestroy));
			kill.Get<Image>().sprite = Art("kill_" + i, 300, 100);
			Engine.Assets["prefab/KillEffect/Kill_" + i] = kill;
		}

		GameObject honor = Widget("HonorPanel", null);
		foreach (string text in new[] { "KillName", "BeKilledName" }) Widget(text, honor, typeof(Text));
		foreach (string image in new[] { "KillImg", "BeKilledImg", "BG" }) Widget(image, honor, typeof(Image));
		honor.transform.FindChild("BG").GetComponent<Image>().sprite = Art("honor_bg", 400, 60);
		Engine.Assets["prefab/HonorPanel"] = honor;

		GameObject panel = Widget("BalancePanel", null);
		Widget("back", panel, typeof(Button));
		Widget("again", panel, typeof(Button));
		foreach (string box in new[] { "KillMvpBG", "bestimgBG", "suicideBG" })
		{
			GameObject bg = Widget(box, panel, typeof(Image));
			Widget("head", bg, typeof(Image));
			Widget("name", bg, typeof(Text));
			// suicideBG uses digit images numImg and numImg1; the other two boxes use konumimg and
			// konumimg1.
			string digits = box == "suicideBG" ? "numImg" : "konumimg";
			Widget(digits, bg, typeof(Image));
			Widget(digits + "1", bg, typeof(Image));
		}
		GameObject myself = Widget("myselfBG", panel, typeof(Image));
		Widget("myNameText", myself, typeof(Text));
		Widget("head", myself, typeof(Image));
		foreach (string text in new[] { "konum", "paiming", "suicide", "sequenceKO" }) Widget(text, myself, typeof(Text));
		Engine.Assets["prefab/BalancePanel"] = panel;

		// The battle and login music play on; the short sounds clean themselves up.
		foreach (string sound in typeof(SoundName).GetFields().Select(f => (string)f.GetValue(null)))
			Engine.Assets["prefab/sound/" + sound] = sound.Contains("Back") ? Make(sound, null) : Make(sound, null, typeof(AutoDestroy));
	}

	static void Login()
	{
		// Global is a root of its own, outside the Canvas.
		Make("Global", null, typeof(Global));
		GameObject canvas = Widget("Canvas", null, typeof(CanvasScaler), typeof(Login));
		GameObject login = Widget("Login", canvas);
		Widget("refreshBtn", login, typeof(Image), typeof(Button));
		Widget("nickName", login, typeof(Text));
		Widget("start", login, typeof(Image), typeof(Button));
		Widget("wanjiafkBtn", login, typeof(Image), typeof(Button));
		Make("UmengManager", null, typeof(UmengManager), typeof(Example));
	}

	static void Stage()
	{
		Make("GameMgr", null, typeof(GameMgr));
		GameObject balance = Make("Balance", null, typeof(Balance));
		// The lists are filled in index order, so head_0 to head_7 and num_0 to num_9 sit at their
		// own index; numImg[3] is digit 3.
		balance.Get<Balance>().headImg.AddRange(Enumerable.Range(0, 8).Select(i => Art("head_" + i, 100, 100)));
		balance.Get<Balance>().numImg.AddRange(Enumerable.Range(0, 10).Select(i => Art("num_" + i, 40, 60)));
		// Honors gets its own sprite objects with the same head names as Balance.
		Make("Honors", null, typeof(Honors)).Get<Honors>().headImgList.AddRange(Enumerable.Range(0, 8).Select(i => Art("head_" + i, 100, 100)));
		Make("FrameTextureResourceLoad", null, typeof(FrameTextureResourceLoad));

		GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(CameraFollow), typeof(ShakeCamera));
		// Sits on z -15 with orthographic size 10, so it shows 10 units above and below its
		// centre.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -15);
		camera.Get<Camera>().orthographicSize = 10;
		CameraFollow follow = camera.Get<CameraFollow>();
		// The follow limits are x -6 to 6 and y -8 to 8.
		follow.leftBorder = -6; follow.rightBorder = 6; follow.bottomBorder = -8; follow.topBorder = 8;
		camera.Get<ShakeCamera>().interval = 0.05f;

		// Each row is x, y; spawnEnemyPoint1 is at (-6, -10) and spawnEnemyPoint8 at (0, 5).
		float[,] spawns = { { -6, -10 }, { 6, -10 }, { -6, 0 }, { 6, 0 }, { -6, 10 }, { 6, 10 }, { 0, -5 }, { 0, 5 } };
		for (int i = 0; i < 8; i++) Make("spawnEnemyPoint" + (i + 1), null).transform.position = new Vector3(spawns[i, 0], spawns[i, 1], 0);

		// The arena spans x -12..12 and y -18..18: walls close its top and bottom, the sides are open
		// onto die areas.
		foreach (int side in new[] { -1, 1 })
		{
			// Side -1 makes WallBottom at y -18.5 and DieLeft at x -17; side 1 makes WallTop and
			// DieRight. Each wall is 26 wide, spanning x -13 to 13. A die area 10 wide centred on
			// ±17 spans 12 to 22, starting at the arena's edge.
			GameObject wall = Make(side < 0 ? "WallBottom" : "WallTop", null, typeof(BoxCollider2D), typeof(Animator));
			wall.tag = "ObstacleTag";
			wall.layer = Engine.Layers["Obstacle"];
			wall.transform.position = new Vector3(0, side * 18.5f, 0);
			wall.Get<BoxCollider2D>().size = new Vector2(26, 1);
			GameObject die = Make(side < 0 ? "DieLeft" : "DieRight", null, typeof(BoxCollider2D));
			die.layer = Engine.Layers["DieLayer"];
			die.transform.position = new Vector3(side * 17, 0, 0);
			die.Get<BoxCollider2D>().size = new Vector2(10, 60);
			// A trigger lets cars pass into the die area rather than be stopped by it.
			die.Get<BoxCollider2D>().isTrigger = true;
		}

		GameObject canvas = Widget("Canvas", null, typeof(CanvasScaler), typeof(UI));
		GameObject main = Widget("MainPanel", canvas, typeof(GameController));
		foreach (string button in new[] { "sprintBtn", "leftBtn", "rightBtn" }) Widget(button, main, typeof(Image), typeof(Button));
		Widget("shade", main, typeof(Image));
		Widget("numImg", main, typeof(Image));
		// The tap effects start inactive.
		foreach (string fx in new[] { "btn_fx_dianji_left", "btn_fx_dianji_right" }) Widget(fx, main, typeof(Animator)).SetActive(false);
		GameObject count = Widget("countImg", main, typeof(Image));
		GameObject ranks = Widget("rankParent", count), names = Widget("nameParent", count), kills = Widget("killParent", count);
		// Five rank texts labelled from 4: rank0 reads "4" and rank4 reads "8".
		for (int i = 0; i < 5; i++) Widget("rank" + i, ranks, typeof(Text)).Get<Text>().text = (i + 4).ToString();
		// Eight name and kill-count text pairs, name0 to name7 and killNum0 to killNum7.
		for (int i = 0; i < 8; i++)
		{
			Widget("name" + i, names, typeof(Text));
			Widget("killNum" + i, kills, typeof(Text));
		}
		Widget("KillParent", main);
		// HonorParent is placed at world y 400.
		Widget("HonorParent", main).transform.position = new Vector3(0, 400, 0);
		Widget("CountDownText", main, typeof(Text));
		Make("MoveJoystick", null, typeof(EasyJoystick), typeof(MoveController));
	}
}
