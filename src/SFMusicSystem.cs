/*
 * Level starts LevelMusic playing on Aud, replacing its current clip.
 */
using UnityEngine;

public class SFMusicSystem : MonoBehaviour {
    public AudioSource Aud;
    public AudioClip LevelMusic;

    public void Level() {
        Aud.clip = LevelMusic;
        Aud.Play();
    }
}
