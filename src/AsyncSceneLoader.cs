/*
 * Queues a ResourceCenter scene load and sets isDone when its callback fires, ignoring the object
 * passed back.
 */
using GD.ResouceSystem;
public class AsyncSceneLoader : UnityCoroutine
{
	public AsyncSceneLoader(string name)
	{
		routines.Enqueue(()=>{
			SingletonMonoBehavior<ResourceCenter>.instance.LoadScene(name, (UnityEngine.Object obj)=>{
				isDone = true;
			});
		});
	}
}
