/*
 * Plays a spike animation and a sound with random pitch while an object on layer 8 is inside the
 * trigger, at most once every four seconds. Each firing sets the animator's "Active" flag, which a
 * delayed Deactivate call clears two seconds later.
 */
using UnityEngine;

public class SFAutoSpikes : MonoBehaviour {
    private bool _robbie;
    private bool _active;
    public AudioClip[] Sound;
    public Animator Anim;
    public AudioSource Aud;
    /// <summary>
    /// Starts far in the past so the first entry is not held back by the four-second cooldown in
    /// Update.
    /// </summary>
    private float _cooldownTime = -100;

    void Update() {
        if (_robbie && !_active && _cooldownTime < Time.time - 4) {
            Anim.SetBool("Active", true);
            Aud.pitch = Random.Range(0.8f, 1.2f);
            Aud.Play();
            _active = true;
            // Deactivate runs after two seconds, but Update's cooldown still blocks refiring until
            // four seconds have passed.
            Invoke("Deactivate", 2f);
            _cooldownTime = Time.time;
        }
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.layer == 8)  {
            _robbie = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision) {
        if (collision.gameObject.layer == 8) {
            _robbie = false;
        }
    }

    void Deactivate() {
        Anim.SetBool("Active", false);
        _active = false;
    }
}
