/*
 * On Awake, shows the sprite at full alpha, hides the "Sprite (Lock)" child and enables the
 * collider.
 */
using UnityEngine;
using DG.Tweening;

public class StageModeButton : BaseObject
{
	void Awake()
	{
		this.SelfComponent<UISprite>().alpha = 1f;
		FindInChild("Sprite (Lock)").gameObject.SetActive(false);
		this.SelfComponent<BoxCollider2D>().enabled = true;
	}
}
