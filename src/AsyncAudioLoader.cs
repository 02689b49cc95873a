/*
 * Queues one ResourceCenter audio load as a coroutine step; its callback keeps the result and sets
 * isDone.
 */
using UnityEngine;
using GD.ResouceSystem;

public class AsyncAudioLoader : UnityCoroutine
{
	AudioClip mClip = null;
	public AsyncAudioLoader(string name)
	{
		routines.Enqueue(()=>{
			SingletonMonoBehavior<ResourceCenter>.instance.LoadAudio(name, (UnityEngine.Object obj)=>{
				// Null when the loaded object is not an AudioClip.
				mClip = obj as AudioClip;
				isDone = true;
			});
		});
	}
	public AudioClip audio{
		get{return mClip;}
	}
}
