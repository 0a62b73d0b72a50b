/*
 * Fades two splash images in from transparent at 0.5 alpha per second (about two seconds), then
 * waits two more seconds and loads scene index 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Splash : MonoBehaviour {

	public Image[] faders;

	private float alpha;
	private float mascotAlpha;
	private float speed;

	// Use this for initialization
	void Start () {
		alpha = 0f;
		speed = 0.5f;
		StartCoroutine(Fade(0));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void LoadNextScene()
	{
		// Ends the endless Fade loop before the scene changes.
		StopAllCoroutines();
		Application.LoadLevel(1);
	}

	IEnumerator WaitaBitAndLoad()
	{
		yield return new WaitForSeconds(2);
		LoadNextScene();

	}

	IEnumerator Fade(int mode)
	{
		while(true)
		{
			if(mode == 0)
			{
				if(alpha <= 1)
				{
					alpha += speed * Time.deltaTime;
				}else{
					StartCoroutine(WaitaBitAndLoad());
				}

			}
			Color newC = new Color(255,255,255,alpha);
			// faders must hold at least two images, and both get the same color every frame.
			faders[0].color = newC;
			faders[1].color = newC;

			yield return 0;
		}

	}
	
}
