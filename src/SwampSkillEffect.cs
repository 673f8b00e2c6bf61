/*
 * Controls a swamp effect that can sit on a block. Enabling it plays "Appear", SetSprite swaps and
 * resizes its child sprite, and Destroy only changes the animator state.
 */
using UnityEngine;

public class SwampSkillEffect : MonoBehaviour
{
    private UISprite sprite;

    public Block targetBlock;

    private Animator animator;

    /// <summary>
    /// Looks up the first UISprite among the children on first use and caches it.
    /// </summary>
    public UISprite SelfSprite
    {
        get
        {
            if (sprite == null)
            {
                sprite = GetComponentInChildren<UISprite>();
            }
            return sprite;
        }
    }

    public Animator SelfAnimator
    {
        get
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }
            return animator;
        }
    }

    private void OnEnable()
    {
        SelfAnimator.Play("Appear");
    }

    public void SetSprite(string spriteName)
    {
        SelfSprite.spriteName = spriteName;
        SelfSprite.MakePixelPerfect();
    }

    public void Destroy()
    {
        // Setting State to 1 hands the removal to the animator; the object itself is not destroyed
        // here.
        SelfAnimator.SetInteger("State", 1);
    }
}
