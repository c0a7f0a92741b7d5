using System;

/// <summary>
/// One shared instance of T, made on first use.
/// </summary>
public class Singleton<T> where T : class
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)Activator.CreateInstance(typeof(T), true);
			}
			return instance;
		}
	}
}
