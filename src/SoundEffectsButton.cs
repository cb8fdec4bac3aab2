/*
 * Plays audio clips on this object's AudioSource from a list, stepping through them in order, when
 * the attached Button2D is tapped and, if set, at start or when enabled.
 */
using UnityEngine;

public class SoundEffectsButton : MonoBehaviour
{
	public AudioClip[] audioClipArray;
	
	public bool loop = false;
	
	public bool playAtStart = false;
	
	public bool randomizePlayAtStart = false;
	
	public bool playOnEnable = false;
	
	/// <summary>
	/// The index is static, so every SoundEffectsButton shares it, and playing a clip on one button
	/// moves the next clip for all of them.
	/// </summary>
	private static int index = 0;
	
	private Button2D button;
    // Use this for initialization
    void Start () {
        button = GetComponent<Button2D>();

        if (randomizePlayAtStart)
        {
            index = Random.Range(0, audioClipArray.Length);
            // An empty slot picked at random falls back to clip 0.
            if (audioClipArray[index] == null)
                index = 0;
        }

		if (playAtStart)
		{
			PlayNextClip(true);
		}
	}
	
	void OnEnable()
	{
		if (playOnEnable)
		{
			PlayNextClip(true);
		}
	}
	
	void PlayNextClip(bool skipEmpty)
	{
		audio.loop = loop;
		// The modulo wraps the shared index, so with 3 clips an index of 4 plays clip 1.
		audio.clip = audioClipArray[index%audioClipArray.Length];
		audio.Play();
		index++;
		
		//go to next 
		if (skipEmpty && audio.clip == null)
		{
			// Passing false allows only one retry, so two empty slots in a row end in silence
			// rather than endless recursion.
			PlayNextClip(false);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (button && button.IsTapped())
        {
			PlayNextClip(false);
		}
	}
}
