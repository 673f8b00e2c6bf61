using System.Reflection;
using UnityEngine;

/// <summary>
/// The layout that the Game scene file would hold for its objects placed in the world (the root objects all start at
/// the origin): the enemy field lies above the board (its row 0 just over the board's top edge, 300 UI units up on
/// every board size), and the missile destroy area is a trigger across the top of the enemy field (its 50 rows end
/// below y 5.5 on every board), where a straight missile that passed every enemy leaves the field and counts as a miss.
/// </summary>
public class GameSceneLayout : MonoBehaviour
{
	void Awake()
	{
		FieldInfo coreParent = typeof(EnemyTileManager).GetField("coreParent", BindingFlags.NonPublic | BindingFlags.Instance);
		((Transform)coreParent.GetValue(FindObjectOfType<EnemyTileManager>())).localPosition = new Vector3(0f, 300f, 0f);
		MissileDestroyArea area = FindObjectOfType<MissileDestroyArea>();
		if (area == null) return;
		BoxCollider2D box = area.GetComponent<BoxCollider2D>();
		area.transform.position = new Vector3(0f, 6.5f, 0f);
		Vector3 scale = area.transform.lossyScale;
		box.size = new Vector2(20f / scale.x, 2f / scale.y);
	}
}
