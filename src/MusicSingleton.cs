/*
 * Keeps a single music player alive across scene loads. The first instance survives, and each
 * later instance passes its scene's clip and volume to it and then destroys itself. SetMusic
 * stores a clip in shared static state that later instances respect unless their ignoreSetMusic is
 * set.
 */
using UnityEngine;

public class MusicSingleton : MonoBehaviour {
	private static MusicSingleton instance = null;
	public bool ignoreSetMusic;
	private static AudioClip setMusicClip;
	public static MusicSingleton Instance 
	{
	    get { return instance; }
    }
    
    void Awake() {
	    if (instance != null && instance != this) 
	    {
	    	// The new scene's own clip wins only when it differs and either no SetMusic clip is
	    	// stored or this instance ignores it. Otherwise a differing stored clip is used, and
	    	// failing both, the current track just resumes.
	    	if (instance.audio.clip != audio.clip && (setMusicClip==null || ignoreSetMusic)) 
	    	{
				instance.audio.clip = audio.clip;
				instance.audio.volume = audio.volume;
				instance.audio.Play();
			}else if (setMusicClip && instance.audio.clip != setMusicClip)
			{
				instance.audio.clip = setMusicClip;
				instance.audio.volume = audio.volume;
				instance.audio.Play();
			}else if (!instance.audio.isPlaying)
			{
				instance.audio.Play();
			}
	        Destroy(gameObject); 
	        return; 
	    }
	    instance = this;
		audio.Play();
	    
	    DontDestroyOnLoad(gameObject); 
	}
	
	public static void SetMusic(AudioClip clip)
	{
		setMusicClip = clip;
		if (instance && instance.audio.clip != clip)
		{
			instance.audio.clip = clip;
			instance.audio.Play();
		}
	}
}
