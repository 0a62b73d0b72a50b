using UnityEngine;


[RequireComponent(typeof (BoxCollider2D))]
public class HelperScript : MonoBehaviour {
	//Compare to GameManager
	//Setting up position when help is on
	//Setting scale when player flips side
		//Or during replaceCharacter condition

	[SerializeField]
	bool stickToPlayer;

	// Use this for initialization
	void Start () {
		stickToPlayer = true;
	}
	
	// Update is called once per frame
	void Update () {
		//Thing to determine Hold Up Pos + dir flip
		if(Singleton<GameManager>.Instance.helperSpriteTransform){
			// The sprite follows the player only while their x values are equal; HelperHitBranch
			// moves it to the opposite x and so breaks the follow.
			if(Singleton<GameManager>.Instance.helperSpriteTransform.position.x == Singleton<GameManager>.Instance.Player.position.x){
				stickToPlayer = true;
			}else{
				stickToPlayer = false;
			}
		}
		
		if (stickToPlayer && Singleton<GameManager>.Instance.help) {
			Vector3 handleHelperPos = new Vector3 (Singleton<GameManager>.Instance.Player.position.x, Singleton<GameManager>.Instance.Player.position.y-2.2f, Singleton<GameManager>.Instance.Player.position.z);
			if (Singleton<GameManager>.Instance.helperSpriteTransform) {
				Singleton<GameManager>.Instance.helperSpriteTransform.position = handleHelperPos;
			}
		}
	}

	public void OnTriggerEnter2D(Collider2D col){
		if (col.tag == "Branch") {
			print ("Helper Collider Hits Branch");
			Singleton<GameManager>.Instance.HelperHitBranch();
			// Detaching the sprite stops MaintainTapTextScale from flipping it along with the
			// player.
			Singleton<GameManager>.Instance.helperSpriteTransform.parent = null;
		}
	}
}
