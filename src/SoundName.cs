/*
 * String constants naming sound prefabs. PlaySound loads them from prefab/sound/, so each value,
 * not the field name, must match a prefab name exactly.
 */
using UnityEngine;


/// <summary>
/// 声音的名字
/// </summary>
public class SoundName {
	public static readonly string SprintSound = "SpritSound";
	public static readonly string BalanceSound = "BalanceSound"; 
	public static readonly string BattleBackGropundSound = "BattleBackGropundSound";
	public static readonly string CarCollisionSound = "CarCollisionSound";

	public static readonly string CarNormalCollisionSound = "CarNormalCollisionSound";
	public static readonly string CountDownSound = "CountDownSound";
	public static readonly string LoginBackGroundSound = "LoginBackGroundSound";
	public static readonly string WallCollisionSound = "WallCollisionSound";
	public static readonly string DieSound = "DieSound";
	public static readonly string ScoreSound = "ScoreSound";



}
