/*
 * Drives the UFO, meteor and enemy events by showing and animating their objects, flipping player
 * gravity or shaking the camera. Start records where the UFO, meteor and camera begin, and
 * ChangeState puts them back there when an event ends. Coroutines are started by name so that
 * ChangeState can stop them by name on Normal or MeteorOut. Start must run before other code calls
 * ChangeState through instance.
 */
using UnityEngine;
using System.Collections;

public class EventManager : MonoBehaviour {

    /// <summary>
    /// Assigned in Start, so it stays null until this component has started.
    /// </summary>
    public static EventManager instance;
    public EventGame state = EventGame.Normal;
    public Animator meteor,ufo,enemy;
    public SpriteRenderer lightufo;
    /// <summary>
    /// Captured once in Start and used to reset objects when events end; EarthShake also shakes the
    /// camera around its recorded position.
    /// </summary>
    Vector3 originPosUFO,originPosMeteor,originPosCamera;

	// Use this for initialization
	void Start () 
	{
        instance = this;

        originPosUFO = ufo.gameObject.transform.position;
        originPosMeteor = meteor.gameObject.transform.position;
        originPosCamera = Camera.main.transform.position;

        ufo.gameObject.SetActive(false);
        meteor.gameObject.SetActive(false);
        enemy.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Pressing A replays the UFO MoveIn state on animator layer 1 from its start.
        if (Input.GetKeyDown(KeyCode.A))
        {
            ufo.Play("MoveIn", 1, 0.0f);

        }
        
	}

    public void ChangeState(EventGame _state)
    {
        state = _state;

        if (state == EventGame.Normal)
        {
            meteor.gameObject.transform.position = originPosMeteor;
            ufo.gameObject.SetActive(false);
            meteor.gameObject.SetActive(false);
            enemy.gameObject.SetActive(false);
            // Alpha 0 makes the UFO light fully transparent.
            lightufo.color = new Color(255, 255, 255, 0);

            StopCoroutine("DelayChangeGravity");
            StopCoroutine("EarthShake");
            Camera.main.transform.position = originPosCamera;
        }
        else if (state == EventGame.UFOIn)
        {
            SoundManager.instance.Play("UFO-Flyin");

            ufo.gameObject.SetActive(true);
            // The trigger is set only when layer 1 is not already in MoveIn, so a repeated UFOIn
            // does not leave a pending trigger while the entry is playing.
            if (!ufo.GetCurrentAnimatorStateInfo(1).IsName("MoveIn"))
            { ufo.SetTrigger("MoveIn"); }
            StartCoroutine("DelayChangeGravity",1);
        }
        else if (state == EventGame.UFOOut)
        {
            SoundManager.instance.Play("UFO-Flyout");
            ufo.SetTrigger("MoveOut");
            StartCoroutine("DelayChangeGravity",0.8f);
        }
        else if (state == EventGame.MeteorIn)
        {
            SoundManager.instance.Play("Comet");

            meteor.gameObject.SetActive(true);
            if (!meteor.GetCurrentAnimatorStateInfo(0).IsName("MoveIn"))
            { meteor.SetTrigger("MoveIn"); }
            StartCoroutine("EarthShake");
        }
        else if (state == EventGame.MeteorOut)
        {
            meteor.gameObject.transform.position = originPosMeteor;
            meteor.gameObject.SetActive(false);
            StopCoroutine("EarthShake");
            Camera.main.transform.position = originPosCamera;
        }
        else if (state == EventGame.EnemyIn)
        {
            enemy.gameObject.SetActive(true);
            enemy.Play("EnemyMove", 0, 0);
        }

        else if (state == EventGame.EnemyOut)
        {
            enemy.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Waits one second, then checks every frame until UFO layer 1 leaves MoveIn, and only then
    /// inverts the player's gravityScale and force. A UFO arriving and then leaving flips them
    /// twice, which restores the original signs.
    /// </summary>
    IEnumerator DelayChangeGravity(float timeAnimation)
    {
        yield return new WaitForSeconds(1); //  กัน error เผื่อตาย ก่อน ufo ออก
        
        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (!ufo.GetCurrentAnimatorStateInfo(1).IsName("MoveIn")) break;
        }

        GameManager.Instance.player.gravityScale = -GameManager.Instance.player.gravityScale;
        GameManager.Instance.player.force = -GameManager.Instance.player.force;
    }


    private IEnumerator EarthShake()
    {

        Camera mainCamera = Camera.main;

        while (true)
        {
            // Moves the camera up to 0.1 units in x and y from its recorded position each frame. z
            // is then forced to -10 so the camera keeps its depth.
            Vector3 shakePosition = originPosCamera + (Vector3)(Random.insideUnitCircle * 0.1f);
            mainCamera.transform.position = shakePosition;

            Vector3 pos = shakePosition;
            pos.z = -10;
            mainCamera.transform.position = pos;

            yield return null;
        }

    }
}
