/*
 * Loads the stage, wave and enemy tables once in Awake and keeps them in lookup dictionaries. Raw
 * stage layouts come from every JSON TextAsset under Resources/Json, and stage, wave and enemy
 * rows come from CSV files read by CSVReader. Each getter checks its dictionary and returns null,
 * or an empty list for waves, when the key is missing, so callers must handle absent data. When
 * two records share a key, the first one loaded wins, except that every wave row is also kept in
 * its stage's list.
 */
using System.Collections.Generic;
using UnityEngine;
using CogooJSON;

public class GameDataManager : Singleton<GameDataManager>
{
    /// <summary>
    /// Raw stages are grouped first by TileCoord, then by stage number.
    /// </summary>
    public Dictionary<Vector2 , Dictionary<int, RawStageData>> rawStageByCoordNStage = new Dictionary<Vector2 , Dictionary<int, RawStageData>>();
    private List<StageData> stageDataList = new List<StageData>();
    private Dictionary<int, StageData> stageDataDict = new Dictionary<int, StageData>();
    private List<WaveData> waveDataList = new List<WaveData>();
    private Dictionary<int, WaveData> waveDataDict = new Dictionary<int, WaveData>();
    private Dictionary<int, List<WaveData>> waveDataListByStageDict = new Dictionary<int, List<WaveData>>();
    private List<EnemyData> enemyDataList = new List<EnemyData>();
    private Dictionary<int, EnemyData> enemyDataDict = new Dictionary<int, EnemyData>();
    private List<RawStageData> rawStageDatas = new List<RawStageData>();
    private Dictionary<int, RawStageData> rawStageByStageDict = new Dictionary<int, RawStageData>();
    private Dictionary<int, RawStageData> rawStageByIndexDict = new Dictionary<int, RawStageData>();

    #region UNITY_EVENT
    private void Awake()
    {
        LoadRawStageDataFromJSON();
        LoadStageDataFromCSV();
        LoadWaveDataFromCSV();
        LoadEnemyDataFromCSV();
    }
    #endregion

    private void LoadRawStageDataFromJSON()
    {
        // Load order decides which record wins on duplicate stage, index or coordinate keys.
        TextAsset[] ts = Resources.LoadAll<TextAsset>("Json");
        for(int i = 0; i < ts.Length; i++) {
            TextAsset t = ts[i];
            RawStageData data = Json.Deserialize<RawStageData>(t.text);
            if (rawStageDatas.Contains(data) == false) {
                rawStageDatas.Add(data);
            }
            if (rawStageByStageDict.ContainsKey(data.stage) == false) {
                rawStageByStageDict.Add(data.stage, data);
            }
            
            // The first record seen for a coordinate is always stored, even a tutorial one. Later
            // records for that coordinate are added only if they are not tutorials and their stage
            // number is new.
            if(!rawStageByCoordNStage.ContainsKey(data.TileCoord)) {
                Dictionary<int, RawStageData> d = new Dictionary<int, RawStageData>();
                d.Add(data.stage , data);
                rawStageByCoordNStage.Add(data.TileCoord , d);
            }
            else if(!rawStageByCoordNStage[data.TileCoord].ContainsKey(data.stage) && !data.isTutorial) {
                rawStageByCoordNStage[data.TileCoord].Add(data.stage , data);
            }
            
            if (rawStageByIndexDict.ContainsKey(data.index) == false) {
                rawStageByIndexDict.Add(data.index, data);
            }
        }
    }
    

    private void LoadStageDataFromCSV()
    {
        stageDataList = CSVReader.Read<StageData>("CSV/stageList");
        for (int i = 0; i < stageDataList.Count; i++)
        {
            StageData data = stageDataList[i];
            if(stageDataDict.ContainsKey(data.Index) == false)
            {
                stageDataDict.Add(data.Index, data);
            }
        }
    }

    private void LoadWaveDataFromCSV()
    {
        // Each wave row is stored by its own Index, where the first wins, and also appended to its
        // stage's list, which keeps duplicates.
        waveDataList = CSVReader.Read<WaveData>("CSV/waveList");
        for (int i = 0; i < waveDataList.Count; i++)
        {
            WaveData data = waveDataList[i];
            if (waveDataDict.ContainsKey(data.Index) == false)
            {
                waveDataDict.Add(data.Index, data);
            }
            if (waveDataListByStageDict.ContainsKey(data.Stage_Index) == false)
            {
                List<WaveData> list = new List<WaveData>();
                list.Add(data);
                waveDataListByStageDict.Add(data.Stage_Index, list);
            }
            else
            {
                waveDataListByStageDict[data.Stage_Index].Add(data);
            }
        }
    }

    private void LoadEnemyDataFromCSV()
    {
        enemyDataList = CSVReader.Read<EnemyData>("CSV/enemyList");
        for (int i = 0; i < enemyDataList.Count; i++)
        {
            EnemyData data = enemyDataList[i];
            if(enemyDataDict.ContainsKey(data.Index) == false)
            {
                enemyDataDict.Add(data.Index, data);
            }
        }
    }

    public StageData GetStageData(int index)
    {
        if (stageDataDict.ContainsKey(index))
        {
            return stageDataDict[index];
        }
        return null;
    }

    public RawStageData GetRawStageData(int stage) {
       if (rawStageByStageDict.ContainsKey(stage)) {
            return rawStageByStageDict[stage];
        }
        return null;
    }

    public RawStageData GetRawStageDataByIndex(int index) {
        if (rawStageByIndexDict.ContainsKey(index)) {
            return rawStageByIndexDict[index];
        }
        return null;
    }
    
    /// <summary>
    /// Both the coordinate and the stage must be present; if either is missing the result is null.
    /// </summary>
    public RawStageData GetRawStageData(Vector2 coord , int stage) {
        if (rawStageByCoordNStage.ContainsKey(coord) && rawStageByCoordNStage[coord].ContainsKey(stage)) {
            return rawStageByCoordNStage[coord][stage];
        }
        return null;
    }

    /// <summary>
    /// Sorts the cached list in place by Order, then by Index, and returns that same list object,
    /// so changes a caller makes to it persist. Example: (Order 2, Index 5), (Order 1, Index 9) and
    /// (Order 1, Index 3) come back as Index 3, 9, 5. A missing stage yields a new empty list that
    /// is not stored.
    /// </summary>
    public List<WaveData> GetWaveDataListByStageIndex(int stageIndex)
    {
        if(waveDataListByStageDict.ContainsKey(stageIndex))
        {
            List<WaveData> temp = waveDataListByStageDict[stageIndex];
            temp.Sort((a, b) =>
            {
                int aIndex = a.Index;
                int bIndex = b.Index;

                int aOrder = a.Order;
                int bOrder = b.Order;

                if(aOrder > bOrder)
                {
                    return 1;
                }
                else if(aOrder < bOrder)
                {
                    return -1;
                }
                else if(aIndex > bIndex)
                {
                    return 1;
                }
                else if(aIndex < bIndex)
                {
                    return -1;
                }
                return 0;
            });
            return temp;
        }
        return new List<WaveData>();
    }

    public EnemyData GetEnemyData(int index)
    {
        if(enemyDataDict.ContainsKey(index))
        {
            return enemyDataDict[index];
        }
        return null;
    }
}
