/*
 * Plays this object's AudioSource after initialDelay, then again every repeatInterval seconds,
 * each PlayLoop starting the next; with the defaults it plays at 1, 11, 21 seconds.
 */
using UnityEngine;
using System.Collections;

public class PlayRepeatedSound : MonoBehaviour {
    public float initialDelay = 1;
    public float repeatInterval = 10;
    void Start() {
        StartCoroutine(PlayLoop(initialDelay));
    }
    
    IEnumerator PlayLoop(float delay) {
        yield return new WaitForSeconds(delay);
        audio.Play();
        StartCoroutine(PlayLoop(repeatInterval));
    }
}
