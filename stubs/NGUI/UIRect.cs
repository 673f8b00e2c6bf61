// Stand-in for NGUI (not available here): the base of widgets and panels; alpha multiplies down the hierarchy.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>Set when the geometry must be rebuilt.</summary>
	[System.NonSerialized] protected bool mChanged = true;

	public abstract float alpha { get; set; }

	/// <summary>The nearest UIRect above this one in the hierarchy (null at the top).</summary>
	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return r;
			}
			return null;
		}
	}

	/// <summary>Own alpha times every parent rect's alpha: what ends on the screen.</summary>
	public virtual float finalAlpha
	{
		get
		{
			UIRect p = parent;
			return p != null ? alpha * p.finalAlpha : alpha;
		}
	}
}
