/*
 * Drives the arena HUD through simulated pointer events, arrow keys, a joystick vector and the
 * sprint button, then checks the player car's heading, its head child's local rotation, the button
 * effect's animator states and the sprint shade. The shared constructor enters the round and
 * clears the arena down to the player car, placed at (0, -8) facing 0, so each test starts from
 * the same pose. Time moves only through Engine.Run and Engine.Frame, so each assertion reads
 * state at a known elapsed time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : Play
{
	readonly PlayerCar car;

	public HudTests()
	{
		StartRound();
		car = Player;
		// Only takes three numbers per car (x, y and heading); with one car that is three values.
		Only(new Car[] { car }, 0, -8, 0);
	}

	[Fact]
	public void SteeringButtonsAndArrowKeysTurnTheCarAndHeadAndTheHeadSettlesBack()
	{
		// A pointer down turns the car at once: heading 5, and the head leans from its resting 180
		// to 150, 30 degrees toward the turn.
		Engine.Pointer("Canvas/MainPanel/leftBtn", "down");
		Assert.Equal(5, Heading(car), 3);
		Assert.Equal(150, Head(car), 3);
		Engine.Run(0.5f);
		// Going from 5 to 45 in 0.5 s means the heading grows by about 80 degrees per second while
		// the button is held.
		Assert.Equal(45, Heading(car), 3);
		Engine.Pointer("Canvas/MainPanel/leftBtn", "up");
		Engine.Run(0.6f);
		Assert.Equal(180, Head(car));
		// The right arrow turns the other way, from 45 back to 5 in 0.5 s, and the head leans to
		// 210, mirroring the left button's 150.
		Engine.Keys.Add(KeyCode.RightArrow);
		Engine.Run(0.5f);
		Assert.Equal(5, Heading(car), 3);
		Assert.Equal(210, Head(car), 3);
		Engine.Keys.Clear();
		Engine.Run(0.6f);
		Assert.Equal(180, Head(car));

		// The animator is looked up before the enter event. Its state goes to 1 on enter, to 2
		// after 0.35 s and to 3 on exit, and the object is inactive 0.35 s after exit.
		Animator fx = Hud("btn_fx_dianji_left").GetComponent<Animator>();
		Engine.Pointer("Canvas/MainPanel/leftBtn", "enter");
		Assert.Equal("fx_dianjidh1", fx.state);
		Engine.Run(0.35f);
		Assert.Equal("fx_dianjidh2", fx.state);
		// Entering the button also steers, so the heading passes 10 from its earlier 5.
		Assert.True(Heading(car) > 10);
		Engine.Pointer("Canvas/MainPanel/leftBtn", "exit");
		Assert.Equal("fx_dianjidh3", fx.state);
		Engine.Run(0.35f);
		Assert.False(fx.gameObject.activeSelf);
	}

	[Fact]
	public void TheJoystickTurnsTheCarToItsDirectionAndTheHeadSettlesWhenLetGo()
	{
		// A stick of (1, 0) points right and the heading settles at 270, so headings count
		// counter-clockwise from up.
		Engine.Stick = new Vector2(1, 0);
		Engine.Run(0.2f);
		Assert.InRange(Head(car), 209, 210);
		// After 0.2 s the car is still turning. Its heading lies between 270 and 359 because it
		// turned clockwise through 359.
		Assert.InRange(Heading(car), 270, 359);
		Engine.Run(1);
		Assert.Equal(270, Heading(car), 3);
		Engine.Stick = new Vector2(-0.34f, 0.94f);
		Engine.Run(1.2f);
		Assert.Equal(20, Heading(car), 0);
		Engine.Stick = new Vector2(0.34f, 0.94f);
		// One frame is enough to go from 20 to 340, the short way through 0.
		Engine.Frame();
		Assert.Equal(340, Heading(car), 0);
		Engine.Stick = new Vector2(-0.77f, 0.64f);
		// Each of the 20 frames must stay above 339 or below 51, so the turn from 340 to 50 wraps
		// through 0 instead of sweeping down through 180.
		for (int i = 0; i < 20; i++, Engine.Frame()) Assert.True(Heading(car) > 339 || Heading(car) < 51, "the short way from 340 to 50");
		Assert.Equal(50, Heading(car), 0);
		Engine.Stick = null;
		Engine.Run(0.6f);
		Assert.Equal(180, Head(car));

		// The round's controller goes with its scene; only the new one steers.
		MoveController old = GameObject.Find("MoveJoystick").GetComponent<MoveController>();
		// destAngle is private, so reflection reads the target angle that each controller holds.
		var destAngle = typeof(MoveController).GetField("destAngle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Engine.Load("Stage_1");
		Engine.Stick = new Vector2(1, 0);
		Engine.Frame();
		Assert.Equal(270f, (float)destAngle.GetValue(GameObject.Find("MoveJoystick").GetComponent<MoveController>()), 0);
		// The controller captured before the reload keeps its last target of 50.
		Assert.Equal(50f, (float)destAngle.GetValue(old), 0);
	}

	[Fact]
	public void SprintFillsTheShadeWhichEmptiesOverTheCooldownBeforeTheNextSprint()
	{
		Image shade = Hud("shade").GetComponent<Image>();
		Engine.Click("Canvas/MainPanel/sprintBtn");
		Assert.Equal(1, shade.fillAmount);
		Assert.True(car.isSprint);
		Assert.Equal(car.maxSprintSpeed, Speed(car), 3);
		Assert.NotNull(car.transform.FindChild("accelerate(Clone)"));
		Assert.True(Exists("SpritSound(Clone)"));
		Engine.Run(2.5f);
		Assert.Equal(0.5f, shade.fillAmount, 1);
		Engine.Keys.Add(KeyCode.UpArrow);
		Engine.Frame();
		Assert.False(car.isSprint);
		Assert.Equal(0.5f, shade.fillAmount, 1);
		Engine.Run(2.6f);
		Assert.True(car.isSprint);
		Assert.True(shade.fillAmount > 0.9f);
	}

	[Fact]
	public void TheAccelerateEffectLoopsThroughEveryFrame()
	{
		car.sprint();
		SpriteRenderer effect = car.transform.FindChild("accelerate(Clone)").GetComponent<SpriteRenderer>();
		var shown = new List<string>();
		for (int i = 0; i < 40; i++, Engine.Frame()) if (effect.sprite != null && shown.LastOrDefault() != effect.sprite.name) shown.Add(effect.sprite.name);
		Assert.Equal(new[] { "frameTexture_00", "frameTexture_01", "frameTexture_02", "frameTexture_03", "frameTexture_00" }, shown.Take(5));
	}
}
