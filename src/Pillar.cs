using UnityEngine;


public class Pillar : MonoBehaviour {

	public bool moveNow;
	public float speed;
	public Vector3 newPos;


	// Use this for initialization
	void Start () {
		speed = 25;
	}
	
	// Update is called once per frame
	void Update () {
			MovePillar ();
			ClampPosition();
	}

	public void MovePillar(){
		
		if (moveNow) {
			float travelDist = speed * Time.deltaTime;
			transform.position = Vector3.MoveTowards (transform.position, newPos, travelDist);

			if (transform.position == newPos) {
				moveNow = false;
			}
		}
	}

	void ClampPosition(){
		
		float yPos = transform.position.y;
		// Keeps blocks within y of -9 to 20, including the block moved to the top.
		yPos = Mathf.Clamp (yPos, -9f, 20f);
		Vector3 pos = new Vector3 ( transform.position.x, yPos, transform.position.z);
		transform.position = pos;
	}

	/// <summary>
	/// Each chop lowers every block's target by 1.95 units; after game over, the target is recorded
	/// but no movement starts.
	/// </summary>
	public void StepDown() {
		Vector3 from = moveNow ? newPos : transform.position;
		float newYPos = from.y - 1.95f;
		newPos = new Vector3 (from.x, newYPos, from.z);
		
		//jump
		if (!Singleton<GameManager>.Instance.gameOver) {
			moveNow = true;
		}
	}

	/// <summary>
	/// Subscribes only while the object is enabled, so a destroyed pillar is removed from the
	/// static event.
	/// </summary>
	void OnEnable () {
		GameManager.RespondToInputEvent += StepDown;
	}

	void OnDisable () {
		GameManager.RespondToInputEvent -= StepDown;
	}
}
