/*
 * FrameAnimation turns elapsed frame time into a sprite index. PlayFrameAnimation uses it to loop
 * the acceleration sprites from accTexObject at 30 frames per second, setting the sprite only when
 * the index changes.
 */
using UnityEngine;



public class FrameAnimation
{
	float time = 0;
	int currentIndex = 0;
	float fps = 30;
	bool loop = true;
	public FrameAnimation(float fps,bool loopPlay)
	{
		this.fps = fps ;
		this.loop = loopPlay;
	}


	/// <summary>
	/// When looping, the index wraps back to 0 after the last frame. Without
	/// looping it holds at length-1.
	/// </summary>
	public int getCurrentIndex(int length)
	{
		if(!loop && currentIndex >= length -1){
			//如果没有循环播放的标记，并且已经到最后一帧了，那么，直接返回。
			return currentIndex;
		}

		// At most one frame advances per call, and leftover time is dropped. At 30 fps a frame
		// needs about 0.033 s, so with 0.05 s frames the index still moves only once per call.
		time+=Time.deltaTime;
		if(time >= 1/fps){
			currentIndex ++ ;
			time = 0;
			if(currentIndex >= length && loop)
			{
				currentIndex = 0;
			}

		}
		return currentIndex;
	}
}


public class PlayFrameAnimation : MonoBehaviour {

	FrameAnimation frameAni;

	SpriteRenderer sr;

	int lastIndex = -1;

	void Start () {
	
		frameAni = new FrameAnimation(30,true);

		sr = GetComponent<SpriteRenderer>();
	}


	//播放加速的动画。
	void Update () {
		if(frameAni == null){
			return;
		}
		if(sr == null){
			return;
		}
		int index = frameAni.getCurrentIndex(FrameTextureResourceLoad.inst.accTexObject.Length);
		if(lastIndex == index){
			return;
		}
		lastIndex = index;
		Sprite sprite = FrameTextureResourceLoad.inst.accTexObject[index];
		sr.sprite= sprite;
	}
}
