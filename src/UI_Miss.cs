using System.Collections;
using UnityEngine;

/// <summary>
/// "Miss" mark where a missile left the field: it grows from nothing, stays a moment, shrinks away
/// and returns to the pool.
/// </summary>
public class UI_Miss : MonoBehaviour
{
	[SerializeField] private float growDuration = 0.15f;
	[SerializeField] private float showDuration = 0.5f;
	[SerializeField] private float shrinkDuration = 0.15f;

	public void Play()
	{
		gameObject.SetActive(true);
		StartCoroutine(PlayCoroutine());
	}

	/// <summary>
	/// UIManager.Miss places the mark at scale 0; the scale is raised here.
	/// </summary>
	private IEnumerator PlayCoroutine()
	{
		yield return ScaleCoroutine(Vector3.zero, Vector3.one, growDuration);
		yield return new WaitForSeconds(showDuration);
		yield return ScaleCoroutine(Vector3.one, Vector3.zero, shrinkDuration);

		GameObjectPool.Destroy(gameObject);
	}

	private IEnumerator ScaleCoroutine(Vector3 from, Vector3 to, float duration)
	{
		float time = 0f;
		while (time < duration)
		{
			time += Time.deltaTime;
			transform.localScale = Vector3.Lerp(from, to, time / duration);
			yield return null;
		}

		transform.localScale = to;
	}
}
