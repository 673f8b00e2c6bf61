/*
 * Serializable description of one stage: board size, turn and block settings, enemy and enemy tile
 * lists, and access flags. The constructor gives a 4 by 4 board with empty lists, so a stage read
 * without those fields still has a usable size and non-null lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class RawStageData
{
    public int index;
    public int stage;

    public int maxValue;
    public int enemyAttackTurn;
    public int startBlockCount;
    public int missileCount;
    public int tileCountX;
    public int tileCountY;
    
    public List<RawEnemyData> enemyList;
    public List<RawEnemyTileData> enemyTileList;
    
    public bool isTutorial;
    public bool isSubscription;
    public bool isAds;
    public bool isFree;
    public string freeUrl;

    private Vector2 coord;
    public Vector2 TileCoord
    {
        get
        {
            // A zero vector means not yet computed, so the size is fixed at the first read, and a
            // 0 by 0 board is rebuilt on every call.
            if (coord == Vector2.zero)
            {
                coord = new Vector2(tileCountX, tileCountY);
            }

            return coord;
        }
    }

    public RawStageData()
    {
        index = 0;
        stage = 0;
        maxValue = 0;
        enemyAttackTurn = 0;
        startBlockCount = 0;
        missileCount = 0;
        tileCountX = 4;
        tileCountY = 4;
        enemyList = new List<RawEnemyData>();
        enemyTileList = new List<RawEnemyTileData>();
        isTutorial = false;
        isSubscription = false;
        isAds = false;
        isFree = false;
        freeUrl = string.Empty;
    }

}
