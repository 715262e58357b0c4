/*
 * Drives the flapping player: each click in play zeroes the velocity and pushes up, while Fall
 * tilts the body by its vertical speed. Trigger tags decide between scoring and several kinds of
 * death, and OnDie moves the game to GameOver. During GameOver, FixedUpdate watches for the ground
 * so it can show the ghost and play the death animation. Reset restores the start position and the
 * force values saved in Start.
 */
using UnityEngine;

/// <summary>
/// Gravity is applied by hand in Fall through gravityScale; the Rigidbody2D gravityScale is only
/// set to 1 in OnDie, and back to 0 in Reset.
/// </summary>
public class Player : MonoBehaviour {

	public float gravityScale;
	/// <summary>
	/// Copies taken in Start, so Reset can undo changes made to gravityScale or force during play.
	/// </summary>
	float originGravityScale;
	public float force;
	float originForce;
	public GameObject ghost;
	public GameObject particleSmoke;
	public GameObject effect;
	Animator animator;
	Rigidbody2D myRigidbody2d;
	Transform myTransform;
	Vector2 originPosPlayer;
	[HideInInspector]
	public bool isDie = false;
	public bool isGrounded;
	public LayerMask groundMask;
	public bool isImortal = true;
	/// <summary>
	/// One-slot buffer for the ground probe; the code only uses whether any collider was found.
	/// </summary>
	Collider2D[] tmpCollider = new Collider2D[1];

	void Start () {
		originPosPlayer = transform.position;
		animator = GetComponent<Animator>();
		myRigidbody2d = GetComponent<Rigidbody2D>();
		myTransform = transform;
		isDie = false;
		particleSmoke.SetActive(false);
		ghost.SetActive(false);
		originForce = force;
		originGravityScale = gravityScale;
	}
	
	void Update () {
		if(GameManager.Instance.phaseGame != PhaseGame.Ingame || isDie){
			return;
		}
		if(Input.GetMouseButtonDown(0)){
			Fly();
			SoundManager.instance.Play("Flap");
		}
		Fall();
	}

	void FixedUpdate(){
		if(GameManager.Instance.phaseGame != PhaseGame.GameOver){
			return ;
		}
		// An active ghost marks a landing that was already handled, so the sound and trigger fire
		// once per death.
		if(isDie && !ghost.active){
			Vector2 posFoot = myTransform.position;
			// The probe is a circle of radius 0.2 centred 0.25 below the body, near the feet.
			posFoot.y -= 0.25f;
			if(Physics2D.OverlapCircleNonAlloc(posFoot, 0.2f, tmpCollider, groundMask) > 0){
				if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Turkey")){
					SoundManager.instance.Play("Hit");
					ghost.SetActive(true);
					animator.SetTrigger("OnDie");
				}
				isGrounded = true;
			}
		}
	}

	void Fall(){

		myRigidbody2d.AddForce(new Vector2(0 , -gravityScale));
		// The step is -velocity.y*4 degrees from level toward -90: falling at 10 units/s gives 40
		// degrees nose down. Rising gives a negative step, which RotateTowards turns away from
		// -90, tilting the nose up.
		myTransform.rotation =Quaternion.RotateTowards(Quaternion.Euler(0, 0, 0), Quaternion.Euler(0, 0, -90), -myRigidbody2d.velocity.y*4);
	}

	void Fly(){

		// Zeroing velocity first makes every flap give the same lift, however fast the player was
		// falling.
		myRigidbody2d.velocity = Vector2.zero;
		myRigidbody2d.AddForce(new Vector2(0, force));
		myTransform.rotation =Quaternion.RotateTowards(Quaternion.Euler(0, 0, 0), Quaternion.Euler(0, 0, 90), myRigidbody2d.velocity.y);
	}

	public void Reset(){

		ghost.SetActive(false);
		myRigidbody2d.velocity = Vector2.zero;
		myRigidbody2d.gravityScale = 0;
		myTransform.position = originPosPlayer;
		myTransform.eulerAngles = Vector3.zero;
		isDie = false;
		particleSmoke.SetActive(false);
		gravityScale = originGravityScale;
		force = originForce;
		isGrounded = false;
	}

	void OnDie(){
		isDie = true;
		myRigidbody2d.gravityScale = 1.0f;
		myTransform.rotation = Quaternion.identity;
		// OnDie runs from the trigger and collision callbacks, and their isDie checks keep it from
		// running twice.
		GameManager.Instance.ChangeState(PhaseGame.GameOver);
		if(EventManager.instance.state == EventGame.UFOIn){
			EventManager.instance.ChangeState(EventGame.UFOOut);
		}
	}

	public bool CheckAnimationFly(){
		if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Fly")){
			return false;
		}
		return true;
	}

	void OnTriggerEnter2D(Collider2D other){

		if(isDie){
			return ;
		}
		if(other.CompareTag("TriggerScore")){
			GameManager.Instance.GetScore();
		}else if(other.CompareTag("TriggerLaser")){
			SoundManager.instance.Play("Laser");
			animator.SetTrigger("OnTurkey");
			particleSmoke.SetActive(true);
			OnDie();
		}else if(other.CompareTag("TriggerUFO")){
			OnDie();
			// Deactivating the player on a UFO hit also stops its Update and FixedUpdate.
			gameObject.SetActive(false);
			EventManager.instance.ChangeState(EventGame.UFOOut);
		}else if(other.CompareTag("Enemy")){
			Vector2 posContact = myTransform.position;
			// Adding half the collider radius to the right puts the hit effect at the front of the
			// body.
			posContact.x += GetComponent<CircleCollider2D>().radius/2;
			GameObject eff = Instantiate(effect, posContact, Quaternion.identity) as GameObject;
			Destroy(eff, 0.2f);
			animator.SetTrigger("OnHit");
			SoundManager.instance.Play("Hit");
			OnDie();
		}
	}

	void OnCollisionEnter2D(Collision2D other){
		// Solid collisions kill only when isImortal is false; the trigger hits above ignore this
		// flag.
		if(isImortal){
			return ;
		}
		if(!isDie){
			Vector2 posContact = myTransform.position;
			posContact.x += GetComponent<CircleCollider2D>().radius/2;
			GameObject eff = Instantiate(effect, posContact, Quaternion.identity) as GameObject;
			Destroy(eff, 0.2f);
			animator.SetTrigger("OnHit");
			SoundManager.instance.Play("Hit");
			OnDie();
		}
	}
}
