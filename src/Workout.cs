/*
 * Pressing A sends this object flying toward a point 6 units right and 1.5 up from where it was,
 * at 20 units per second, while it spins about its Z axis each frame until it arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class Workout : MonoBehaviour {
	public List<Transform> Pillar = new List<Transform>();
	public Transform block;
	public Transform instanPos;
	public Transform blockPrefab;
	private bool fly;
	private Vector3 dest;
	private int i;
	private int j;
	private int pLast;
	public float rotAmount;
	public float rotSpeed;
	
	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.A))
		{
			// The target is fixed at the key press, so pressing A again in mid-flight aims from
			// the current position.
			dest = new Vector3(transform.position.x + 6f, transform.position.y + 1.5f, transform.position.z);
			fly = true;
		}

		if(fly)
		{
			float rotation = Time.deltaTime * rotAmount * rotSpeed;
			transform.Rotate(Vector3.forward,rotation);
			FlyAway();
		}
	}
	
	void FlyAway()
	{
		float step = 20 * Time.deltaTime;
		transform.position = Vector3.MoveTowards(transform.position, dest, step);
		// MoveTowards lands exactly on dest once it is within one step, so this equality ends the
		// flight.
		if(transform.position == dest)
		{
			fly = false;
		}
	}
}
