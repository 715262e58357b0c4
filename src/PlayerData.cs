/*
 * Holds a best score and an ads-removal flag, which default to zero and false.
 */
using UnityEngine;
using P31.Utils;

public class PlayerData{
	public int bestScore = 0;
	public bool isRemovedAds = false;
}
