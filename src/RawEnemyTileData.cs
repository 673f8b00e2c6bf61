/*
 * Plain record for one enemy tile: location, type text, target point and value.
 */
using UnityEngine;

public class RawEnemyTileData {

    public Vector2 location;
    public string type;
    public Vector2 target;
    public float value;

}
