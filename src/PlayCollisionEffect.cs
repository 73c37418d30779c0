/*
 * Plays the collision sprites from FrameTextureResourceLoad.inst.collisionTexObject once at 30
 * frames per second and holds the last one. lastIndex starts at -1, so the first frame is always
 * assigned and later sprites are set only when the index changes.
 */
using UnityEngine;

public class PlayCollisionEffect : MonoBehaviour {

	FrameAnimation frameAni;
	SpriteRenderer sr;

	int lastIndex = -1;

	void Start () {
		frameAni = new FrameAnimation(30,false);
		sr = GetComponent<SpriteRenderer>();
	}

	void Update () {
		if(frameAni == null){
			return;
		}
		if(sr == null){
			return;
		}
		int index = frameAni.getCurrentIndex(FrameTextureResourceLoad.inst.collisionTexObject.Length);
		if(lastIndex == index){
			return;
		}
		lastIndex = index;
		Sprite sprite = FrameTextureResourceLoad.inst.collisionTexObject[index];
		sr.sprite= sprite;

	}
}
