/*
 * Moves the object back and forth in local space between its start position and start plus
 * toPosition, taking speed seconds for each leg.
 */
using UnityEngine;

public class ObstacleMove : MonoBehaviour {

	public Vector2 toPosition;
	public float speed = 1.0f;
	float time;
	float timeFactor;
	Vector2 curPosition;
	public bool reverse;

	void Start () {
		curPosition = transform.localPosition;
	}
	
	void FixedUpdate () {

		if(reverse == false)
		{
			time += Time.deltaTime;
			// speed is the length of a leg, not a rate: with speed 2 and time 1 the object is
			// halfway.
			timeFactor = Mathf.Clamp01(time / speed);
			
			transform.localPosition = Vector2.Lerp(curPosition, curPosition + toPosition, timeFactor);
			
			// Exact equality works because Clamp01 returns exactly 1 once time reaches speed.
			if(timeFactor == 1)
			{
				reverse = true;
			}
		}
		else
		{
			time -= Time.deltaTime;
			timeFactor = Mathf.Clamp01(time / speed);
			
			transform.localPosition = Vector2.Lerp(curPosition, curPosition + toPosition, timeFactor);
			
			if(timeFactor == 0)
			{
				reverse = false;
			}
		}

	}
}
