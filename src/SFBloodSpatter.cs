/*
 * On start, spawns one copy of the assigned projector up to two units away on each axis, with a
 * random roll and an orthographic size between 0.5 and 1.
 */
using UnityEngine;

public class SFBloodSpatter : MonoBehaviour {
    public Transform BloodProj;

    void Start() {
        Transform blood = Instantiate(BloodProj, transform.position + new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), Random.Range(-2f, 2f)), BloodProj.rotation);
        blood.eulerAngles += new Vector3(0, 0, Random.Range(360, 0));
        blood.GetComponent<Projector>().orthographicSize = Random.Range(0.5f, 1f);
    }
}
