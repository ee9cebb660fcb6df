/*
 * Follows a target with an orthographic camera, keeps the view inside rectangular level borders
 * and adds a Perlin-noise shake that wears off. Start snaps to the SFPlayer found in the scene.
 * Each LateUpdate first removes last frame's shake by restoring the saved base position. It then
 * eases toward the target, offset by the static LookVector, clamps to the borders, stores that as
 * the new base and adds the shake. Shake and LookVector are static, so any script can set them,
 * and ChangeFocus swaps the followed transform.
 */
using UnityEngine;

public class SFCamera : MonoBehaviour {
    private static Transform _player;
    private float _zpos;
    private float _baseZ = -15;
    public Camera cam;
    /// <summary>
    /// Borders as (left, bottom, right, top) in world units: x and z limit horizontal movement, y
    /// and w vertical.
    /// </summary>
    public Vector4 LevelBorders = new Vector4(-10, -10, 10, 10);
    /// <summary>
    /// Shake strength in world units; LateUpdate lowers it by one per second of play while it is
    /// above zero.
    /// </summary>
    public static float Shake;
    public static Vector2 LookVector;
    private Vector3 _basepos;
    public Animator Anim;

    void Start() {
        Anim.SetTrigger("FadeIn");
        _player = FindObjectOfType<SFPlayer>().transform;
        _zpos = transform.position.z;
        transform.position = new Vector3(_player.position.x, _player.position.y + 1.5f, _zpos);

        //Keep camera within level borders
        Vector2 halfFrustumSize = new Vector2(cam.orthographicSize * cam.aspect, cam.orthographicSize);
        // Clamps the centre so half the view's width and height stay inside the borders; e.g.
        // orthographic size 5 at aspect 16/9 gives half extents of about 8.9 by 5, so with borders
        // -10..10, x is held to about -1.1..1.1 and y to -5..5.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, LevelBorders.x + halfFrustumSize.x, LevelBorders.z - halfFrustumSize.x),
            Mathf.Clamp(transform.position.y, LevelBorders.y + halfFrustumSize.y, LevelBorders.w - halfFrustumSize.y), _zpos);

        // Saved so the first LateUpdate starts from this unshaken position.
        _basepos = transform.position;
    }

    void LateUpdate() {        
        //Last frame's shake transform reset
        transform.position = _basepos;

        //Focus on player
        transform.position = Vector3.Lerp(transform.position,
            new Vector3(_player.position.x + LookVector.x * 5, _player.position.y + 1.5f + LookVector.y * 5, _zpos), Time.deltaTime * 10);

        //Keep camera within level borders
        Vector2 halfFrustumSize = new Vector2(cam.orthographicSize * cam.aspect, cam.orthographicSize);
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, LevelBorders.x + halfFrustumSize.x, LevelBorders.z - halfFrustumSize.x),
            Mathf.Clamp(transform.position.y, LevelBorders.y + halfFrustumSize.y, LevelBorders.w - halfFrustumSize.y), _zpos);

        // Stored before the shake is added, so the next frame's reset removes it and shake offsets
        // never build up.
        _basepos = transform.position;

        //Shake affect
        if (Shake > 0) {
            // Perlin noise returns roughly 0 to 1; subtracting 0.5 centres it, so each axis moves
            // about plus or minus Shake/2, and the two axes sample different noise coordinates so
            // they do not move in step.
            transform.position += new Vector3((-0.5f + Mathf.PerlinNoise(Time.time * 10, Time.time)) * Shake,
                (-0.5f + Mathf.PerlinNoise(Time.time * 100, (Time.time * 10) + 66f)) * Shake, 0);
            Shake -= Time.deltaTime;
        }
    }

    void OnDrawGizmos() {//DEBUG - levelborders
        //Bot
        Debug.DrawLine(new Vector3(LevelBorders.x, LevelBorders.y, 0), new Vector3(LevelBorders.z, LevelBorders.y, 0), Color.cyan);
        //Right
        Debug.DrawLine(new Vector3(LevelBorders.z, LevelBorders.y, 0), new Vector3(LevelBorders.z, LevelBorders.w, 0), Color.cyan);
        //Top
        Debug.DrawLine(new Vector3(LevelBorders.z, LevelBorders.w, 0), new Vector3(LevelBorders.x, LevelBorders.w, 0), Color.cyan);
        //Left
        Debug.DrawLine(new Vector3(LevelBorders.x, LevelBorders.w, 0), new Vector3(LevelBorders.x, LevelBorders.y, 0), Color.cyan);
    }

    /// <summary>
    /// Static, so it changes the followed transform for every SFCamera; LateUpdate follows the new
    /// target from the next frame.
    /// </summary>
    public static void ChangeFocus(Transform target)
    {
        _player = target;
    }

    public void FadeOut()
    {
        Anim.SetTrigger("FadeOut");
    }
}
