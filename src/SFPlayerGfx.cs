/*
 * Emits step dust and plays step and breath clips. Steps and Land set Aud's pitch to a random
 * value from 0.9 to 1.1. Land emits more dust and stops breathing audio.
 */
using UnityEngine;

public class SFPlayerGfx : MonoBehaviour {

	public ParticleSystem StepDust1;
	public ParticleSystem StepDust2;

	public AudioSource Aud;
	public AudioSource VoiceAud;
	public AudioSource BreathAud;

	public Animator Anim;

	public AudioClip[] StepSound;
	public AudioClip[] VoiceBreaths;

	void Step1() {
		StepDust1.Emit(3);
		StepSoundPlay();
	}
	void Step2() {
		StepDust2.Emit(3);
		StepSoundPlay();
	}

	void Land() {
		StepDust2.Emit(5);
		StepDust1.Emit(5);
		Aud.pitch = Random.Range(0.9f, 1.1f);
		BreathAud.Stop();
	}

	public void StepSoundPlay() {
		Aud.pitch = Random.Range(0.9f, 1.1f);
		Aud.PlayOneShot(StepSound[Random.Range(0, StepSound.Length)]);
	}
public void BreatheSound()
	{
		BreathAud.PlayOneShot(VoiceBreaths[Random.Range(0, VoiceBreaths.Length)]);
	}
}
