// Stand-in for the SoundManager sound library (not the real one): there is no audio device, so it keeps what plays and prints it.
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	static AudioClip song;
	static bool ignoreLevelLoad;
	static SoundManager watcher;	// lives in the current level: a level load destroys it, which stops the music unless ignored

	public static void Play(AudioClip clip, bool loop)
	{
		song = clip;
		Watch();
		Debug.Log("SoundManager: play music " + Name(clip) + (loop ? " (loop)" : ""));
	}

	public static AudioSource PlaySFX(AudioClip clip)
	{
		Watch();
		Debug.Log("SoundManager: play sfx " + Name(clip));
		return watcher.GetComponent<AudioSource>();
	}

	public static AudioClip Load(string name) { return Resources.Load(name, typeof(AudioClip)) as AudioClip; }

	public static void StopMusic()
	{
		if (song != null) Debug.Log("SoundManager: stop music " + song.name);
		song = null;
	}

	public static void SetIgnoreLevelLoad(bool ignore)
	{
		ignoreLevelLoad = ignore;
		Watch();
	}

	public static AudioClip GetCurrentSong() { return song; }

	static void Watch()
	{
		if (watcher == null) watcher = new GameObject("SoundManager").AddComponent<SoundManager>();
	}

	static string Name(AudioClip clip) { return clip == null ? "(none)" : clip.name; }

	void OnDestroy()
	{
		if (!ignoreLevelLoad) StopMusic();
	}
}
