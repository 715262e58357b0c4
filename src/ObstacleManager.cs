/*
 * Scrolls obstacle blocks leftward during play. Each new block comes from the current
 * LevelObstacle, and play moves on to the next level when that level reports its round is done,
 * wrapping after the last. listBlock holds the on-screen chain from left to right: a new block is
 * butted against the last one once that block reaches x 0, and the first is released back to its
 * level after it passes the left edge. Start waits for GameManager.Instance before it sets the
 * static instance and caches the player and the camera size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleManager : MonoBehaviour{

	public static ObstacleManager instance;
	public float speed;
	public List<LevelObstacle> listLevel;
	[HideInInspector]
	public List<BlockGizmos> listBlock;
	int index;
	float rangeCamera;
	Transform player;

	IEnumerator Start () {

		while(true){
			if(GameManager.Instance){
				break;
			}
			yield return null;
		}
		instance = this;
		rangeCamera = Camera.main.orthographicSize;
		foreach(Transform trans in transform){
			listLevel.Add(trans.GetComponent<LevelObstacle>());
		}
		player = GameManager.Instance.player.transform;
	}
	
	void FixedUpdate () {
		CheckObstacleOutCamera();
	}

	void CheckObstacleOutCamera(){
		if(GameManager.Instance.phaseGame != PhaseGame.Ingame){
			return;
		}
		if(listLevel[index].CheckRound()){
			index++;
			if(index >= listLevel.Count){
				index = 0;
			}
		}
		if(listBlock.Count == 0){
			BlockGizmos blockGizmos = listLevel[index].Gen();
			// The first block starts just past the right edge, with its left side at rangeCamera,
			// since size.x/2 is half its width.
			Vector3 posGizmos = new Vector3(rangeCamera + blockGizmos.size.x/2, 0, 0);
			blockGizmos.transform.position = posGizmos;
			listBlock.Add(blockGizmos);
		}
		for(int i = 0; i < listBlock.Count; i++){
			listBlock[i].transform.position -= new Vector3(speed*Time.deltaTime*GameManager.Instance.time ,0 ,0);
			if(listBlock[listBlock.Count-1].transform.position.x <= 0){
				BlockGizmos blockGizmos = listLevel[index].Gen();
				// Placing the new block at the last block's x plus both half widths makes the two
				// edges touch.
				Vector3 posGizmos = new Vector3(listBlock[listBlock.Count-1].transform.position.x + listBlock[listBlock.Count-1].size.x/2+ blockGizmos.size.x/2, 0, 0);
				blockGizmos.transform.position = posGizmos;
				listBlock.Add(blockGizmos);
			}
		}
		// This check runs once per step, so at most one block leaves per FixedUpdate.
		if(listBlock[0].transform.position.x <= -(listBlock[0].size.x/2 + rangeCamera/2)){
			foreach(LevelObstacle l in listLevel){
				l.CheckRelease(listBlock[0]);
			}
			listBlock.Remove(listBlock[0]);
		}
	}

	public void Reset(){
		foreach(LevelObstacle l in listLevel){
			l.Reset();
		}
		listBlock.Clear();
		index = 0;
	}
}
