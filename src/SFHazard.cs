using UnityEngine;

/// <summary>
/// Kills the player on contact. The torque flags are handed on to SFPlayer.Die for the ragdoll.
/// </summary>
public class SFHazard : MonoBehaviour {
    public bool RandomTorque;
    public bool SpeedTorque;

    void OnTriggerEnter2D(Collider2D collision) {
        SFPlayer player = collision.GetComponent<SFPlayer>();
        if (player) {
            player.Die(RandomTorque, SpeedTorque);
        }
    }
}
