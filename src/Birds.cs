/*
 * Drifts a sprite rightward across the screen, and once it passes the right edge plus offsetXmin
 * it respawns beyond the left edge at a new random height, so it loops endlessly.
 */
using UnityEngine;

public class Birds : MonoBehaviour
{
	private float speed;
	public float offsetXmin;
	public float offsetXMax;
	public float yMin;
	public float yMax;

	void Start ()
	{
		float randomX = Random.Range(-Singleton<GameManager>.Instance.screenEndPoints.x, Singleton<GameManager>.Instance.screenEndPoints.x);
		float randomY = Random.Range(yMin, yMax);
		transform.position = new Vector3(randomX, randomY, 0f);

		// Clouds start at a random 0.1 to 0.4 units per second, and other objects keep a fixed
		// 1.4.
		if(transform.tag == "Cloud")
		{
			speed = Random.Range(0.1f, 0.4f);
		}
		else
		{
			speed = 1.4f;
		}
	}

	void Update ()
	{
		transform.Translate(Vector3.right * speed * Time.deltaTime);

		if(transform.position.x > Singleton<GameManager>.Instance.screenEndPoints.x + offsetXmin)
		{
			float randomY = Random.Range(yMin, yMax);
			Vector3 newPos = new Vector3(-Singleton<GameManager>.Instance.screenEndPoints.x - offsetXMax, randomY, 0f);
			transform.position = newPos;

			if(transform.tag == "Cloud")
			{
				// On each wrap a cloud picks a new speed from a wider 0.1 to 1 range.
				speed = Random.Range(0.1f, 1f);
			}
		}
	}
}
