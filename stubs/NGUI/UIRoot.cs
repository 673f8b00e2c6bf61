// Stand-in for NGUI (not available here): the UI root. It gives the virtual screen height the UI is laid
// out for and scales itself by 2/activeHeight, so that below it one unit is one pixel of that height
// under an orthographic camera of size 1.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible }

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// <summary>Flexible: the screen height within min/max; constrained (the game is mobile): manualHeight.</summary>
	public int activeHeight
	{
		get
		{
			if (scalingStyle == Scaling.Flexible)
				return Mathf.Clamp(Screen.height, minimumHeight, Mathf.Max(minimumHeight, maximumHeight));
			return manualHeight;
		}
	}

	void Awake() { UpdateScale(); }

	void Start() { UpdateScale(); }

	void Update() { UpdateScale(); }

	void UpdateScale()
	{
		int h = activeHeight;
		if (h <= 0) return;
		float size = 2f / h;
		if (transform.localScale.x != size || transform.localScale.y != size || transform.localScale.z != size)
			transform.localScale = new Vector3(size, size, size);
	}
}
