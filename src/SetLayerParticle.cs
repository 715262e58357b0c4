/*
 * At Start, assigns the sorting layer named in sorting to this object's particle system renderer.
 */
using UnityEngine;

public class SetLayerParticle : MonoBehaviour {

	public string sorting;

	void Start () {
		particleSystem.renderer.sortingLayerName = sorting;
	}
}
