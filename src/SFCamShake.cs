/*
 * A private method copies a given shake strength into the camera's static Shake value.
 */
using UnityEngine;

public class SFCamShake : MonoBehaviour {
    private void CamShake(float shake) {
        SFCamera.Shake = shake;
    }
}
