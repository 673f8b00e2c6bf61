/*
 * Plain value pair of a character and an integer index.
 */
using UnityEngine;

public struct StIndexObject{
	
	public char c;
	public int index;
	
	public StIndexObject(char _c, int _index)
	{
		this.c = _c;
		this.index = _index;
	}
}
