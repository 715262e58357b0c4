/*
 * Scrolls the child blocks leftward by speed times the game time factor. Once a block is far
 * enough left of the camera, it is moved to sit after its linked block, so a fixed set of blocks
 * loops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Slide : MonoBehaviour{

	public float speed;
	float leftCamera;
	List<BlockGizmos> block = new List<BlockGizmos>();

	IEnumerator Start () {

		while(true){
			if(GameManager.Instance){
				break;
			}
			yield return null;
		}
		leftCamera = Camera.main.orthographicSize+2;
		foreach(Transform trans in transform){
			block.Add(trans.GetComponent<BlockGizmos>());
		}
	}
	
	void FixedUpdate () {
		CheckBlockOutCamera();
	}

	void CheckBlockOutCamera(){

		foreach(BlockGizmos g in block){
			// dis grows as a block moves left; past leftCamera, which is the orthographic size
			// plus 2, the block is recycled.
			float dis = Camera.main.transform.position.x - g.transform.position.x - 2;
			if(dis >= leftCamera){
				Vector2 pos = g.blockLink.transform.position;
				// The block lands one of its own widths to the right of blockLink's position.
				pos.x += g.size.x;
				g.transform.position = pos;

			}
			g.transform.position -= new Vector3(speed*GameManager.Instance.time*Time.deltaTime ,0 ,0);
		}
	}
}
