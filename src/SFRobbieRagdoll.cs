using UnityEngine;

/// <summary>
/// The ragdoll that replaces the player on death. Its orb stays hidden unless the player held one.
/// </summary>
public class SFRobbieRagdoll : MonoBehaviour {
    public Rigidbody2D TorsoRig;
    public GameObject Orb;

    public void ActivateOrb() {
        Orb.SetActive(true);
    }
}
