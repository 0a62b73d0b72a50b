using UnityEngine;

public class Blast : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	/// <summary>
	/// Sent by the end of the blast animation.
	/// </summary>
	private void DisableIt()
	{
		// Hides the blast object instead of destroying it, so the same object can be shown again.
		gameObject.SetActive(false);
	}
}
