using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 웨이브 데이터 [enemyPrefabArray]
/// </summary>
[System.Serializable]
public class WaveData
{
    /// <summary>
    /// Each wave is a grid of enemy unit indices, 4 columns (x 0–3) by 16 rows (y 0–15). A field
    /// named xN_yM holds the cell at column N, row M, and -1 marks an empty cell.
    /// </summary>
    [SerializeField]
    private int index;          // 웨이브 인덱스
    [SerializeField]
    private int stage_index;    // 웨이브 스테이지 인덱스
    [SerializeField]
    private int order;          // 웨이브 스테이지 내에 순서 인덱스
    /// <summary>
    /// The -1 defaults leave a cell empty when the serialized data omits it.
    /// </summary>
    [SerializeField]
    private int x0_y0 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y1 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y2 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y3 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y0 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y1 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y2 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y3 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y0 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y1 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y2 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y3 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y0 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y1 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y2 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y3 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y4 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y5 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y6 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y7 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y4 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y5 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y6 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y7 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y4 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y5 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y6 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y7 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y4 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y5 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y6 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y7 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y8 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y8 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y8 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y8 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y9 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y9 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y9 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y9 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y10 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y10 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y10 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y10 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y11 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y11 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y11 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y11 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y12 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y12 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y12 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y12 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y13 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y13 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y13 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y13 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y14 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y14 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y14 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y14 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x0_y15 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x1_y15 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x2_y15 = -1;     // 적 유닛 인덱스
    [SerializeField]
    private int x3_y15 = -1;     // 적 유닛 인덱스

    /// <summary>
    /// Null until GetEnemyIndexByLocationDict runs, and GetEnemyIndex reads it.
    /// </summary>
    private Dictionary<Vector2, int> enemyByLocationDict; // 적 좌표 기준 dictionary



    //===========================================================================================

    public int Index { get { return index; } }
    public int Stage_Index { get { return stage_index; } }
    public int Order { get { return order; } }

    //===========================================================================================

    public int GetEnemyIndex(Vector2 location)
    {
        // GetEnemyIndexByLocationDict must run on this instance first, since the dictionary is
        // null until then. Keys are whole-number Vector2 values matched exactly, so a point
        // outside the grid or a fractional coordinate such as (1.5, 2) returns -1.
        if (enemyByLocationDict.ContainsKey(location))
            return enemyByLocationDict[location];

        return -1;
    }

    //===========================================================================================

    public Dictionary<Vector2, int> GetEnemyIndexByLocationDict()
    {
        // Builds a new dictionary on every call and replaces the one GetEnemyIndex reads. A caller
        // holding an earlier result keeps the old instance. The result always has 64 entries, with
        // -1 for empty cells; for example, key (2, 5) maps to x2_y5.
        enemyByLocationDict = new Dictionary<Vector2, int>();
        Vector2 location;
        location = new Vector2(0, 0);
        // Add throws on a duplicate key, so each coordinate must appear exactly once. The calls
        // below cover x 0–3 and y 0–15 once each.
        enemyByLocationDict.Add(location, x0_y0);
        location = new Vector2(0, 1);
        enemyByLocationDict.Add(location, x0_y1);
        location = new Vector2(0, 2);
        enemyByLocationDict.Add(location, x0_y2);
        location = new Vector2(0, 3);
        enemyByLocationDict.Add(location, x0_y3);
        location = new Vector2(1, 0);
        enemyByLocationDict.Add(location, x1_y0);
        location = new Vector2(1, 1);
        enemyByLocationDict.Add(location, x1_y1);
        location = new Vector2(1, 2);
        enemyByLocationDict.Add(location, x1_y2);
        location = new Vector2(1, 3);
        enemyByLocationDict.Add(location, x1_y3);
        location = new Vector2(2, 0);
        enemyByLocationDict.Add(location, x2_y0);
        location = new Vector2(2, 1);
        enemyByLocationDict.Add(location, x2_y1);
        location = new Vector2(2, 2);
        enemyByLocationDict.Add(location, x2_y2);
        location = new Vector2(2, 3);
        enemyByLocationDict.Add(location, x2_y3);
        location = new Vector2(3, 0);
        enemyByLocationDict.Add(location, x3_y0);
        location = new Vector2(3, 1);
        enemyByLocationDict.Add(location, x3_y1);
        location = new Vector2(3, 2);
        enemyByLocationDict.Add(location, x3_y2);
        location = new Vector2(3, 3);
        enemyByLocationDict.Add(location, x3_y3);

        // Rows 4–7 follow the same column-by-column order as rows 0–3.
        enemyByLocationDict.Add(new Vector2(0, 4), x0_y4);
        enemyByLocationDict.Add(new Vector2(0, 5), x0_y5);
        enemyByLocationDict.Add(new Vector2(0, 6), x0_y6);
        enemyByLocationDict.Add(new Vector2(0, 7), x0_y7);
        enemyByLocationDict.Add(new Vector2(1, 4), x1_y4);
        enemyByLocationDict.Add(new Vector2(1, 5), x1_y5);
        enemyByLocationDict.Add(new Vector2(1, 6), x1_y6);
        enemyByLocationDict.Add(new Vector2(1, 7), x1_y7);
        enemyByLocationDict.Add(new Vector2(2, 4), x2_y4);
        enemyByLocationDict.Add(new Vector2(2, 5), x2_y5);
        enemyByLocationDict.Add(new Vector2(2, 6), x2_y6);
        enemyByLocationDict.Add(new Vector2(2, 7), x2_y7);
        enemyByLocationDict.Add(new Vector2(3, 4), x3_y4);
        enemyByLocationDict.Add(new Vector2(3, 5), x3_y5);
        enemyByLocationDict.Add(new Vector2(3, 6), x3_y6);
        enemyByLocationDict.Add(new Vector2(3, 7), x3_y7);

        // Rows 8–15 are added row by row instead; insertion order has no effect on lookups.
        enemyByLocationDict.Add(new Vector2(0, 8), x0_y8);
        enemyByLocationDict.Add(new Vector2(1, 8), x1_y8);
        enemyByLocationDict.Add(new Vector2(2, 8), x2_y8);
        enemyByLocationDict.Add(new Vector2(3, 8), x3_y8);
        enemyByLocationDict.Add(new Vector2(0, 9), x0_y9);
        enemyByLocationDict.Add(new Vector2(1, 9), x1_y9);
        enemyByLocationDict.Add(new Vector2(2, 9), x2_y9);
        enemyByLocationDict.Add(new Vector2(3, 9), x3_y9);
        enemyByLocationDict.Add(new Vector2(0, 10), x0_y10);
        enemyByLocationDict.Add(new Vector2(1, 10), x1_y10);
        enemyByLocationDict.Add(new Vector2(2, 10), x2_y10);
        enemyByLocationDict.Add(new Vector2(3, 10), x3_y10);
        enemyByLocationDict.Add(new Vector2(0, 11), x0_y11);
        enemyByLocationDict.Add(new Vector2(1, 11), x1_y11);
        enemyByLocationDict.Add(new Vector2(2, 11), x2_y11);
        enemyByLocationDict.Add(new Vector2(3, 11), x3_y11);
        enemyByLocationDict.Add(new Vector2(0, 12), x0_y12);
        enemyByLocationDict.Add(new Vector2(1, 12), x1_y12);
        enemyByLocationDict.Add(new Vector2(2, 12), x2_y12);
        enemyByLocationDict.Add(new Vector2(3, 12), x3_y12);
        enemyByLocationDict.Add(new Vector2(0, 13), x0_y13);
        enemyByLocationDict.Add(new Vector2(1, 13), x1_y13);
        enemyByLocationDict.Add(new Vector2(2, 13), x2_y13);
        enemyByLocationDict.Add(new Vector2(3, 13), x3_y13);
        enemyByLocationDict.Add(new Vector2(0, 14), x0_y14);
        enemyByLocationDict.Add(new Vector2(1, 14), x1_y14);
        enemyByLocationDict.Add(new Vector2(2, 14), x2_y14);
        enemyByLocationDict.Add(new Vector2(3, 14), x3_y14);
        enemyByLocationDict.Add(new Vector2(0, 15), x0_y15);
        enemyByLocationDict.Add(new Vector2(1, 15), x1_y15);
        enemyByLocationDict.Add(new Vector2(2, 15), x2_y15);
        enemyByLocationDict.Add(new Vector2(3, 15), x3_y15);

        return enemyByLocationDict;
    }
}
