/*
 * Holds inspector-assigned references to a glow sprite, a count label and an arrow sprite.
 */
using UnityEngine;
using DG.Tweening;

public class UI_TotalMove : MonoBehaviour
{
    [SerializeField]
    private UISprite glow;
    [SerializeField]
    private UILabel count;
    [SerializeField]
    private UISprite arrow;

    private void Awake()
    {
    }
}
