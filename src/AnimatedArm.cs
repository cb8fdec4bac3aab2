/*
 * Steps through textures on a fixed clock and hides its object when it reaches the last frame.
 */
using UnityEngine;

public class AnimatedArm : MonoBehaviour {

    public Texture[] textures;
    public bool canAnimate;
    public float changeInterval = 0.2f;
    
	void Start () {
	}
    
	// Update is called once per frame
	void Update () {
        if(canAnimate)
        {
        	if(textures.Length == 0) return;
        	
        	// The frame comes from total game time, not from when animation was enabled, so at
        	// time 1.0 with an interval of 0.2 the index is 5.
        	int index = (int)(Time.time / changeInterval);
        	index = index % textures.Length;
        	renderer.material.mainTexture = textures[index];
        	
        	if(index >= textures.Length-1)
        	    gameObject.SetActive(false);
        }
    }
}
