/*
 * Static helpers that spawn sound prefabs from prefab/sound/ at the origin. Only the battle music
 * object is kept, in battleBackGroundSoundObj, so starting the music again destroys the old object
 * first and GameMgr.showBalance can stop it.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour {

	//  撞墙声音  撞击声音  死亡声音  加速声音  分数声音  背景声音  游戏结束声音  倒计时声音
	public static GameObject battleBackGroundSoundObj = null;

	public static void playNormalSound(string soundPrefab)
	{
		// Load returns null for a missing prefab, and Instantiate then throws.
		GameObject prefab = Resources.Load<GameObject>("prefab/sound/"+soundPrefab);
		GameObject.Instantiate(prefab,Vector3.zero,default(Quaternion));
	}


	public static void playBattleBackGroundSound()
	{
		if(battleBackGroundSoundObj != null){
			Destroy(battleBackGroundSoundObj);
		}
		GameObject prefab = Resources.Load<GameObject>("prefab/sound/"+SoundName.BattleBackGropundSound);
		battleBackGroundSoundObj = GameObject.Instantiate(prefab,Vector3.zero,default(Quaternion));
	}


	void Start () {
	}


	void Update () {
	
	}
}
