/*
 * Picks items at random by weight. Each added item takes the next slice [min, max) of a running
 * total, and GetItem rolls a number in [0, max] and returns the item whose slice holds it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TicketMachine<T>
{
	public float max;
	public List<TicketMachineData<T>> dataList = new List<TicketMachineData<T>>();

	public TicketMachine ()
	{
	}

	public void AddItem(float ratio, T item)
	{
		// Example: AddItem(1, a) then AddItem(3, b) gives a [0,1) and b [1,4), with max 4, so b is
		// three times as likely. A ratio of 0 gives an empty slice that is never picked.
		float min = max;
		max += ratio;
		TicketMachineData<T> data = new TicketMachineData<T>(min, max, item);
		dataList.Add(data);
	}

	public T GetItem()
	{
		float tempRange = UnityEngine.Random.Range(0, max);
		for(int i = 0; i < dataList.Count; i++)
		{
			TicketMachineData<T> data1 = dataList[i];
			if(tempRange >= data1.min && tempRange < data1.max)
			{
				return data1.item;
			}
		}
		
		// Reached when no slice matches, as with an empty list, where max is 0.
		return default(T);
	}

	public bool HasItem { get {
			if(dataList.Count > 0)
				return true;
			return false;
		}
	}

	public int Count { get { return dataList.Count; } }
}

[Serializable]
public class TicketMachineData<T>
{
	public float min;
	public float max;
	public T item;

	public TicketMachineData (float min, float max, T item)
	{
		this.min = min;
		this.max = max;
		this.item = item;
	}
}

/// <summary>
/// Pairs a ratio with an item in the shape AddItem takes.
/// </summary>
[Serializable]
public class TicketMachineSourceData<T>
{
	public float ratio;
	public T item;
	
	public TicketMachineSourceData (float ratio, T item)
	{
		this.ratio = ratio;
		this.item = item;
	}
}
