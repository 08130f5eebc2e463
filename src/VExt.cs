using UnityEngine;

///Удлинения методов для Unity
public static class VExt
{
    //////Vector3 -> Vector2
    public static Vector2 XY(this Vector3 v){
        // Drops z.
        return new Vector2(v.x, v.y);
    }
}
