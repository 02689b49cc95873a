using UnityEngine;


/// <summary>
/// unity版单例<c>MonoBehaviour</c>,可继承<c>MonoBehaviour</c>里面提供的函数以及属性.
/// </summary>
/// <typeparam name="T">单例类型.</typeparam>
public class SingletonMonoBehavior<T> : MonoBehaviour
	where T: class {


    protected bool isExist;

	/// <summary>
	/// 实例
	/// </summary>
	/// <value>The instance.</value>
	public static T instance {
		get;
        private set;
	}

	/// <summary>
	/// Awake this instance and设置自己为单例,如果已经存在了一个单例,那么设置自己为销毁.
	/// </summary>
	protected virtual void Awake() 
	{
		// The first instance wins and survives scene loads. Later copies destroy their own object.
		if ( SingletonMonoBehavior<T>.instance == null ) 
			{
			SingletonMonoBehavior<T>.instance = this as T;
			DontDestroyOnLoad( gameObject );
		}
		else
		{
			// Marks a duplicate so that its OnDestroy leaves the live instance in place.
			isExist = true;
			Destroy( gameObject );
		}
	}

	/// <summary>
	/// Raises the destory event and emptys the singleton instance.
	/// </summary>
	protected virtual void OnDestroy() 
	{	
		if (!isExist)
		{
			SingletonMonoBehavior<T>.instance = null;
		}
	}
}
