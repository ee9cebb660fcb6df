/*
 * Inspector-filled arrays of tile textures, materials, collision and material flags, and sizes,
 * with no behaviour of their own.
 */
using UnityEngine;

public class SEStoredTiles : MonoBehaviour {
    public Texture[] TileTex;
    public Material[] TileMat;
    public bool[] TileCollision;
    public bool[] TileSmartMat;
    public bool[] TileBigMat;
    public Vector2[] TileBigMatSize;
}
