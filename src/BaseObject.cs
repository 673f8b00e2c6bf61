using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for scene objects: cached access to its own transform and components, and lookup of a
/// descendant by name.
/// </summary>
public class BaseObject : MonoBehaviour
{
	private Transform selfTransform;
	private Dictionary<Type, Component> selfComponents = new Dictionary<Type, Component>();

	public Transform SelfTransform
	{
		get
		{
			if (selfTransform == null)
			{
				selfTransform = transform;
			}
			return selfTransform;
		}
	}

	/// <summary>
	/// GetComponent cached per type; a miss is not cached, so a component added later is found.
	/// </summary>
	public T SelfComponent<T>() where T : Component
	{
		Component component;
		if (selfComponents.TryGetValue(typeof(T), out component) && component != null)
		{
			return (T)component;
		}

		T found = GetComponent<T>();
		if (found != null)
		{
			selfComponents[typeof(T)] = found;
		}
		return found;
	}

	/// <summary>
	/// The first descendant (depth first, inactive ones included) with that name, or null.
	/// </summary>
	public Transform FindInChild(string name)
	{
		return Utility.FindInChild(name, SelfTransform);
	}
}
