using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pointing finger of the tutorials: slides from one local position to another over and over until
/// Off hides it.
/// </summary>
public class TutorialFinger : MonoBehaviour
{
	[SerializeField] private float moveDuration = 0.8f;
	[SerializeField] private float waitDuration = 0.4f;

	private Sequence moveSequence;

	/// <summary>
	/// Positions are local to the finger's parent (the board's block parent), as the tutorials give
	/// them. Each loop jumps back to from, slides to to and rests.
	/// </summary>
	public void Move(Vector3 from, Vector3 to)
	{
		StopMove();

		gameObject.SetActive(true);
		transform.localPosition = from;

		moveSequence = DOTween.Sequence();
		moveSequence.AppendCallback(() => transform.localPosition = from)
			.Append(transform.DOLocalMove(to, moveDuration).SetEase(Ease.InOutSine))
			.AppendInterval(waitDuration)
			.SetLoops(-1);
	}

	public void Off()
	{
		StopMove();
		gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		// Pooling deactivates the finger; its loop must not keep running there.
		StopMove();
	}

	private void StopMove()
	{
		if (moveSequence != null)
		{
			moveSequence.Kill();
			moveSequence = null;
		}
	}
}
