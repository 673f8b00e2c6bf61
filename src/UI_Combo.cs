using DG.Tweening;
using UnityEngine;

/// <summary>
/// Combo count that pops up over the merged block, rises, fades and returns to the pool, about a
/// second in all.
/// </summary>
public class UI_Combo : MonoBehaviour
{
	[SerializeField] private UILabel label;

	/// <summary>
	/// Resets what the pop changes when the object goes back to the pool.
	/// </summary>
	void OnDisable()
	{
		label.alpha = 1.0f;
		transform.localScale = Vector3.one;
	}

	public void Set(int combo)
	{
		label.text = combo.ToString();
		label.alpha = 1.0f;

		Vector3 pos = transform.localPosition;
		Vector3 endPos = new Vector3(pos.x, pos.y + 40f);

		transform.localScale = Vector3.zero;

		Sequence sequence = DOTween.Sequence();
		sequence.Append(transform.DOScale(1f, 0.4f).SetEase(Ease.OutElastic))
			.Join(transform.DOLocalMove(endPos, 0.7f).SetEase(Ease.OutSine))
			.Insert(0.6f, DOTween.To(() => label.alpha, (float a) => label.alpha = a, 0f, 0.4f))
			.OnComplete(() => GameObjectPool.Destroy(gameObject));
	}
}
