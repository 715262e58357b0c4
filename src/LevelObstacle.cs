/*
 * Pools the child BlockGizmos of one level. Gen activates a random pooled block and moves it to
 * the active list, and CheckRelease hides a block and returns it to the pool. CheckRound reports
 * once Gen has been called round times since the counter was last cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelObstacle : MonoBehaviour{

	public int round;
	int countRound;
	public List<BlockGizmos> listPool = new List<BlockGizmos>();
	public List<BlockGizmos> listActive = new List<BlockGizmos>();

	void Start(){
		foreach(Transform trans in transform){
			BlockGizmos b = trans.GetComponent<BlockGizmos>();
			listPool.Add(b);
			b.gameObject.SetActive(false);
		}
	}

	public BlockGizmos Gen(){

		if(listPool.Count <= 0){
			return null;
		}
		// Random.Range with ints excludes the upper bound, so i is always a valid index: with 3
		// pooled blocks it is 0, 1 or 2.
		int i = Random.Range(0, listPool.Count);
		listPool[i].gameObject.SetActive(true);
		listActive.Add(listPool[i]);
		listPool.RemoveAt(i);
		countRound++;

		return listActive[listActive.Count -1];
	}

	public bool CheckRound(){
		if(countRound >= round){
			// Clearing the counter here means each true answer covers a fresh run of round Gen
			// calls.
			countRound = 0;
			return true;
		}
		return false;
	}

	public void CheckRelease(BlockGizmos block){
		if(listActive.Contains(block)){
			listPool.Add(block);
			listActive.Remove(block);
			block.gameObject.SetActive(false);
		}
	}

	public void Reset(){
		foreach(BlockGizmos b in listActive){
			listPool.Add(b);
		}
		listActive.Clear();
		foreach(BlockGizmos b in listPool){
			b.gameObject.SetActive(false);
		}
		countRound = 0;
	}
}
