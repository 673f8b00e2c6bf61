/*
 * On Awake, optionally survives scene loads, then compares its sibling MonoBehaviours with those
 * of every other PreemptiveObject. If any other one carries a component of the same type, this
 * GameObject is destroyed.
 */
using UnityEngine;

public class PreemptiveObject : MonoBehaviour
{
	public bool dontDestroyOnLoad = true;

	void
	Awake(){
		if(dontDestroyOnLoad)
			DontDestroyOnLoad(gameObject); //this object's chilren will be preserved;
		
		// Check other preemptives.
		bool shouldDestroy = CheckOtherPreemptives();
		if(shouldDestroy)
		{
			if (Application.isPlaying)
				Destroy(gameObject);
			else
				DestroyImmediate(gameObject);
		}
	}


	private
	bool
	CheckOtherPreemptives()
	{
		// Includes this component itself; CheckMutualExclusive skips its type.
		Object[] thisComponents = GetComponents<MonoBehaviour>();
		
		PreemptiveObject[] allPreemptives = FindObjectsOfType(typeof(PreemptiveObject)) as PreemptiveObject[];
		foreach (PreemptiveObject po in allPreemptives)
		{
			if (this == po) continue;
			
			Object[] poComponents = po.GetComponents<MonoBehaviour>();
			bool isMutuallyExclusive = CheckMutualExclusive(thisComponents, poComponents);
			// One clashing object is enough to destroy this one.
			if (!isMutuallyExclusive) return true;
		}
		
		return false;
	}


	/// <summary>
	/// Example: both objects hold this type plus an AudioSource-driving script of the same class,
	/// so it returns false. If this type is the only component, it returns true.
	/// </summary>
	private
	bool
	CheckMutualExclusive( Object[] objs1, Object[] objs2 )
	{
		foreach (Object obj1 in objs1)
		{
			foreach (Object obj2 in objs2)
			{
				if (obj1.GetType() == this.GetType()) continue;
				if (obj2.GetType() == this.GetType()) continue;
				
				if (obj1.GetType() == obj2.GetType())
				{
					return false;
					
				}
			}
		}
		return true;
	}


}
