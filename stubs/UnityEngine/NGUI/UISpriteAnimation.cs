// Stand-in for NGUI's UISpriteAnimation (not NGUI): steps the sibling UISprite through frames namePrefix0..N-1 once, then stops.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = string.Empty;
	public int frameCount = 10;		// the stand-in's atlas has no sprite list to count frames from
	float time;
	int frame;
	bool playing = true;

	public bool isPlaying { get { return playing; } }

	public void Reset()
	{
		time = 0f;
		frame = 0;
		playing = true;
		GetComponent<UISprite>().spriteName = namePrefix + frame;
	}

	void Update()
	{
		if (!playing || framesPerSecond <= 0) return;
		time += Time.deltaTime;
		float step = 1f / framesPerSecond;
		while (time >= step && playing)
		{
			time -= step;
			if (++frame >= frameCount) playing = false;
			else GetComponent<UISprite>().spriteName = namePrefix + frame;
		}
	}
}
