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
	/// No shown code calls this.
	/// </summary>
	private void DisableIt()
	{
		// Hides the blast object instead of destroying it, so the same object can be shown again.
		gameObject.SetActive(false);
	}
}
