/*
 * Has no behavior, because Start and Update are both empty.
 */
using UnityEngine;

public class ValueCutSkillEffect : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
