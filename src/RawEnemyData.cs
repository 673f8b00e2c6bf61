/*
 * Plain record pairing a grid location with an enemy number for stage data.
 */
using UnityEngine;

public class RawEnemyData {

    public Vector2 location;
    public int enemy;

}
