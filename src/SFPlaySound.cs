/*
 * Plays a passed clip once at volume 1 on either of two AudioSources.
 */
using UnityEngine;

public class SFPlaySound : MonoBehaviour {

	public AudioSource Auds;
	public AudioSource Auds2;

	public void AnimPlaySound(AudioClip sound) {
		Auds.PlayOneShot(sound, 1);
	}
	public void AnimPlaySound2(AudioClip sound) {
		Auds2.PlayOneShot(sound, 1);
	}
}
