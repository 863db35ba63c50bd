using System;

namespace com.torvinex.utils
{
/// <summary>
/// A simple event: Dispatch hands the value to every listener added, in the order they were added.
/// </summary>
public class Signal<T>
{
	private event Action<T> listeners;

	public void AddListener(Action<T> listener)
	{
		listeners += listener;
	}

	public void Dispatch(T value)
	{
		if (listeners != null)
		{
			listeners(value);
		}
	}
}
}
