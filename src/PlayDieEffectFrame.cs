/*
 * Plays the death sprites from dieTexObject once at 30 frames per second, holds the last frame and
 * assigns the sprite only when the frame index changes.
 */
using UnityEngine;

public class PlayDieEffectFrame : MonoBehaviour {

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
		int index = frameAni.getCurrentIndex(FrameTextureResourceLoad.inst.dieTexObject.Length);
		if(lastIndex == index){
			return;
		}
		lastIndex = index;
		Sprite sprite = FrameTextureResourceLoad.inst.dieTexObject[index];
		sr.sprite= sprite;

	}
}
