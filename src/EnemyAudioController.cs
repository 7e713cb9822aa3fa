/*
 * Plays the serialized gunshot or shout clip once through this object's AudioSource, which Start
 * fetches, so neither method works before Start.
 */
using UnityEngine;

public class EnemyAudioController : MonoBehaviour {

	[SerializeField]
	private AudioClip gunShot;

	[SerializeField]
	private AudioClip shout;

	private AudioSource audioSource;

	void Start () {
		audioSource = GetComponent<AudioSource> ();
	}

	public void GunShootSound () {
		audioSource.PlayOneShot (gunShot);
	}

	public void EnemyShoutSound () {
		audioSource.PlayOneShot (shout);
	}
}
