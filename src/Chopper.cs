/*
 * Plays the character's sound effects through one AudioSource: a chop on each input while the game
 * runs, a hit when a branch collider touches it, and a death clip 0.4 seconds after PlayDeath is
 * called. Each clip is skipped if the game manager's mute flag is set when it would play.
 */
using UnityEngine;
using System.Collections;

public class Chopper : MonoBehaviour
{
	public AudioClip chopAudio;
	public AudioClip deathAudio;
	public AudioClip hitAudio;

	private AudioSource audioSource;

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}

	void Start()
	{

	}

	void PlayAudio(AudioClip clip)
	{
		if(Singleton<GameManager>.Instance.muteAllAudio == false)
		{
			audioSource.clip = clip;
			audioSource.Play();
		}
	}

	void PlayChop()
	{
		if(Singleton<GameManager>.Instance.gameOver == false)
		{
			PlayAudio(chopAudio);
		}
	}
	
	public void PlayHit()
	{
		PlayAudio(hitAudio);
	}

	public void PlayDeath()
	{
		StartCoroutine(WaitaBit(0.4f));
	}

	IEnumerator WaitaBit(float time)
	{
		yield return new WaitForSeconds(time);
		PlayAudio(deathAudio);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.tag == "Branch")
		{
			PlayHit();
		}
	}

	void OnEnable()
	{
		GameManager.RespondToInputEvent += PlayChop;
	}

	void OnDisable()
	{
		GameManager.RespondToInputEvent -= PlayChop;
	}
}
