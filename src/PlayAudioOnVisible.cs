/*
 * Plays the attached audio once, after the frame counter passes frameDelay.
 */
using UnityEngine;

public class PlayAudioOnVisible : MonoBehaviour {
	private bool hasAudioPlayed;
	private int frameCount;
	public int frameDelay = 1;
	
	void Update()
	{
		if (!hasAudioPlayed)
		{
			// With frameDelay 1, this fires on the third Update, when frameCount is 2.
			if (frameCount>frameDelay)
			{
				hasAudioPlayed=true;
				audio.Play();
			}
		}
		frameCount++;
	}
}
