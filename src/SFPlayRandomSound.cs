/*
 * Plays one random Snd clip unless a whole-number roll from 0 to 99 is at most SilencePercent.
 */
using UnityEngine;

public class SFPlayRandomSound : MonoBehaviour {

	public AudioSource Aud;
	public AudioClip[] Snd;
	public float SilencePercent;


	public void PlayRandomSound() {
		if(Random.Range(0, 100) > SilencePercent) {
			Aud.PlayOneShot(Snd[Random.Range(0, Snd.Length)]);
		}
	}
}
