using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as the host does, on Login with a fixed seed, and fails on any
/// error a script raised.</summary>
public abstract class Play : IDisposable
{
	protected Play()
	{
		Engine.Reset();
		UnityEngine.Random.InitState(7);
		Scenes.Register();
		Engine.Load("Login");
		Engine.Frame();
	}

	public void Dispose() => Assert.Empty(Engine.Errors);

	protected static void Click(string path)
	{
		Engine.Click(path);
		Engine.Frame();
	}

	/// <summary>Login's start, then the first frame of the round.</summary>
	protected static void StartRound()
	{
		Click("Canvas/Login/start");
		Engine.Frame();
	}

	protected static PlayerCar Player => GameMgr.inst.mainCar.GetComponent<PlayerCar>();
	protected static Transform Hud(string path) => GameObject.Find("Canvas/MainPanel").transform.FindChild(path);
	protected static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
	protected static bool Exists(string name) => Engine.All().Any(g => g.name == name);
	protected static float Speed(Component car) => car.GetComponent<Rigidbody2D>().velocity.magnitude;
	protected static Vector2 Velocity(Component car) => car.GetComponent<Rigidbody2D>().velocity;
	protected static float Heading(Component car) => car.transform.eulerAngles.z;
	protected static float Head(Component car) => car.transform.FindChild("head").localEulerAngles.z;

	/// <summary>Runs frames until the car's effect shows a sprite, and names that first sprite.</summary>
	protected static string FirstSprite(Component car, string effect)
	{
		for (int i = 0; i < 300; i++, Engine.Frame())
		{
			Sprite sprite = car.transform.FindChild(effect)?.GetComponent<SpriteRenderer>().sprite;
			if (sprite != null) return sprite.name;
		}
		return null;
	}

	/// <summary>Leaves only the given cars in the arena and, once their halos have gone and sprint is
	/// ready, puts them at the given places: x, y and heading for each.</summary>
	protected static void Only(Car[] cars, params float[] places)
	{
		foreach (Car other in GameMgr.inst.carDict.Values.Where(c => !cars.Contains(c)))
			UnityEngine.Object.Destroy(other.gameObject);
		Engine.Run(5.1f);
		for (int i = 0; i < cars.Length; i++)
		{
			cars[i].transform.position = new Vector3(places[3 * i], places[3 * i + 1], -3);
			cars[i].transform.eulerAngles = new Vector3(0, 0, places[3 * i + 2]);
		}
		Engine.Frame();
	}
}
