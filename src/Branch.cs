/*
 * Moves a branch down the trunk one slot per player input. Its target position updates on every
 * input, so rapid inputs stack. Once the branch drops below a limit near the screen bottom, it
 * triggers a blast effect for its side and destroys itself. Trigger hits on the critical zones
 * raise side alerts in the game manager, and a hit on the player ends the game.
 */
using UnityEngine;
using System.Collections;

public class Branch : MonoBehaviour
{
	public enum Side {left, right};
	private float yLimit;
	private float speed;
	private Vector3 currentPos, newPos;

	[SerializeField] private bool moveNow;
	public Side branchSide;

	IEnumerator moveTowardsCR;

	void Start ()
	{
		// The limit sits 1.5 units above the bottom screen edge; for example, with
		// screenEndPoints.y of 5 it is -3.5.
		yLimit = -Singleton<GameManager>.Instance.screenEndPoints.y + 1.5f;
		speed = 30f;
	}

	void Update ()
	{
		TrackYPos();
		MoveBranch();
	}

	void MoveBranch()
	{
		if(moveNow == true)
		{
			float step = speed * Time.deltaTime;
			transform.position = Vector3.MoveTowards(transform.position, newPos, step);
			
			// MoveTowards lands exactly on the target, so this equality is reached and movement
			// stops.
			if(transform.position == newPos)
			{
				moveNow = false;
			}
		}
	}

	public void StepDown()
	{
		// Each input moves the branch one fixed 2.8 unit slot lower than its target, or than where
		// it is when it is not moving.
		Vector3 from = moveNow ? newPos : transform.position;
		float newY = from.y - 2.8f;
		newPos = new Vector3(from.x, newY, from.z);

		// After game over the target is still recomputed, but the branch no longer moves.
		if(Singleton<GameManager>.Instance.gameOver == false)
		{
			moveNow = true;
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.tag == "LeftCritical")
		{
			// An alert is raised only when the player's last click was on the opposite side.
			if(Singleton<GameManager>.Instance.playerClick == GameManager.ClickSide.right)
			{
				Singleton<GameManager>.Instance.leftAlert = true;
			}
		}

		else if(col.tag == "RightCritical")
		{
			if(Singleton<GameManager>.Instance.playerClick == GameManager.ClickSide.left)
			{
				Singleton<GameManager>.Instance.rightAlert = true;
			}
		}
		
		else if(col.tag == "Player")
		{
			Singleton<GameManager>.Instance.gameOver = true;
		}
	}

	void OnEnable()
	{
		GameManager.RespondToInputEvent += StepDown;
	}

	void OnDisable()
	{
		GameManager.RespondToInputEvent -= StepDown;
	}

	void TrackYPos()
	{
		if(transform.position.y < yLimit)
		{
			BeforeDestroy();
			Destroy(this.gameObject);
		}
	}

	void BeforeDestroy()
	{
		switch(branchSide)
		{
		case Branch.Side.left:
			Singleton<GameManager>.Instance.BlastEffects(Singleton<GameManager>.Instance.blastL, Singleton<GameManager>.Instance.blastAnimControllerL);
			break;
		case Branch.Side.right:
			Singleton<GameManager>.Instance.BlastEffects(Singleton<GameManager>.Instance.blastR, Singleton<GameManager>.Instance.blastAnimControllerR);
			break;
		}
	}
}
