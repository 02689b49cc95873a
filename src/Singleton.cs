/*
 * Holds one shared T per type, created by Activator.CreateInstance when the static field is
 * initialized and read through instance.
 */
using System;


/// <summary>
/// C#(Sharp),.NET单例模板
/// </summary>
public class Singleton<T>
{
    protected Singleton ()
    {
    }
    /// <summary>
    /// 在此处创建T的实例,并且此处具有线程安全性
    /// </summary>
    protected readonly static T ms_instance = Activator.CreateInstance<T>();
    public static T instance
    {
        get { return ms_instance; }
    }
}
