/*
 * Keeps one static stack of reusable T instances per closed type. Instantiate pops one or creates
 * a new one, and Destroy disposes an instance and pushes it back.
 */
using System;
using System.Collections.Generic;

public class Pool<T> : IDisposable where T : IDisposable, new()
{
	private static Stack<T> _pool;
	private static Stack<T> _Pool {
		get {
			if( _pool == null ) {
				_pool = new Stack<T>();
			}
			return _pool;
		}
	}
	
	public static T Instantiate()
	{
		T obj;
		if( _Pool.Count > 0 )
			obj = _Pool.Pop();
		else
			obj = new T();
		return obj;
	}		
	
	public static void Destroy( T pooled )
	{
		// Contains scans the stack, so returning the same instance twice pushes it only once.
		if (_Pool.Contains(pooled))
			return;
		pooled.Dispose();
		_Pool.Push( pooled );
	}

	public virtual void Dispose ()
	{
		
	}
}
