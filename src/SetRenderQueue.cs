/*
 * Sets render queues on this renderer's materials at Awake, pairing them with m_queues by index;
 * any extra materials keep their own queue.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {
	[SerializeField]
	protected int[] m_queues = new int[]{3000};

	protected void Awake () {
		Material[] materials = renderer.materials;
		for( int i = 0; i < materials.Length && i < m_queues.Length; ++i ) {
			materials[i].renderQueue = m_queues[i];
		}
	}
}
