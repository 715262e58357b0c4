/*
 * While the game is in play, jitters the main camera each frame to a random point within 0.1 units
 * of the origin, keeping z at -10.
 */
using UnityEngine;

public class ObstacleShake : MonoBehaviour {

	Camera mainCamera;

	void Start () {
		mainCamera = Camera.main;
	}
	
	void Update () {
		if(GameManager.Instance.phaseGame != PhaseGame.Ingame){
			return;
		}
		Vector3 pos = Random.insideUnitCircle * 0.1f;
		mainCamera.transform.position = pos;
		pos.z = -10;
		mainCamera.transform.position = pos;
	}
}
