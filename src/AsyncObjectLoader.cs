/*
 * Queues one ResourceCenter object load as a coroutine step; its callback stores the loaded object
 * and sets isDone.
 */
using UnityEngine;
using GD.ResouceSystem;

public class AsyncObjectLoader : UnityCoroutine
{
	UnityEngine.Object mObject = null;
	public AsyncObjectLoader(string name)
	{
		routines.Enqueue(()=>{
				SingletonMonoBehavior<ResourceCenter>.instance.LoadObject(name, (UnityEngine.Object obj)=>{
					mObject = obj;
					isDone = true;
				});
			});
	}
	/// <summary>
	/// Null until the load callback has run.
	/// </summary>
	public UnityEngine.Object UObject{
		get{ return mObject; }
	}
}
