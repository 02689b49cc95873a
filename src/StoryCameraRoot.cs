/*
 * Story-map camera that registers itself as the StoryManager's camera root on Awake. It caches its
 * Camera and ISRTSCamera components and turns off keyboard control of the RTS camera.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(UICamera))]
public class StoryCameraRoot : SingletonMonoBehavior<StoryCameraRoot>
{
	[NonSerialized]
	public Camera CameraMono;

	[NonSerialized]
	public ISRTSCamera RtsCamera;

	private void Awake()
	{
		Singleton<StoryManager>.instance.CameraRoot = this;
		this.CameraMono = Utility.ScriptGet<Camera>(base.gameObject);
		this.RtsCamera = Utility.ScriptGet<ISRTSCamera>(base.gameObject);
		this.RtsCamera.keyBoardControl = false;
	}
}
