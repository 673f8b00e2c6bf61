/*
 * A trigger zone for missiles that got through. A MissileObject shows a miss at its position and
 * removes itself, while a GuidedMissile only goes back to the pool.
 */
using UnityEngine;

public class MissileDestroyArea : MonoBehaviour {
	private BoxCollider2D collider2D;

	void Awake() {
		collider2D = GetComponent<BoxCollider2D>();
	}

	void OnTriggerEnter2D(Collider2D collision) {
		MissileObject missile = collision.GetComponent<MissileObject>();
		if (missile != null) {
			SceneSingleton<UIManager>.Instance.Miss(missile.transform.position);
			missile.RemoveMissile();
		}
		GuidedMissile missile2 = collision.GetComponent<GuidedMissile>();
		if (missile2 != null) {
			GameObjectPool.Destroy(missile2.gameObject);
		}
	}
}
