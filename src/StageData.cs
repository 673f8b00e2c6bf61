using System;
using UnityEngine;

/// <summary>
/// One row of CSV/stageList (header index,max_block_value,success_condition), or built from a
/// stage's RawStageData: the stage, the largest block value that may still merge, and what clears
/// it.
/// </summary>
[Serializable]
public class StageData
{
    [SerializeField]
    private int index;
    [SerializeField]
    private int max_block_value;
    [SerializeField]
    private eSuccessCondition success_condition = eSuccessCondition.AllWaveClear;

    public int Index { get { return index; } set { index = value; } }
    public int MaxBlockValue { get { return max_block_value; } set { max_block_value = value; } }
    public eSuccessCondition Success_Condition { get { return success_condition; } }
}
