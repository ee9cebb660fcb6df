using UnityEngine;

/// <summary>
/// Picked up when the player walks into it, if the player holds none, and held at the player's
/// OrbDummy until thrown.
/// </summary>
public class SFOrb : MonoBehaviour {
    public Rigidbody2D Rig;

    void OnTriggerEnter2D(Collider2D collision) {
        SFPlayer player = collision.GetComponent<SFPlayer>();
        if (player && !player.orb) {
            player.orb = this;
            Rig.bodyType = RigidbodyType2D.Kinematic;
            Rig.velocity = Vector2.zero;
            transform.parent = player.OrbDummy;
            transform.localPosition = Vector3.zero;
            // The player plays its happy voice when this grows.
            player._happy = Time.time + 1f;
        }
    }

    public void Throw(Vector2 velocity) {
        transform.parent = null;
        Rig.bodyType = RigidbodyType2D.Dynamic;
        Rig.velocity = velocity;
    }
}
