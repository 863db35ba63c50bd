using System;

/// <summary>
/// Helpers over plain arrays.
/// </summary>
public static class ArrayUtils
{
	/// <summary>
	/// The first element that matches, or the default when none does or the array is null.
	/// </summary>
	public static T Find<T>(T[] array, Predicate<T> match)
	{
		return array == null ? default(T) : Array.Find(array, match);
	}

	/// <summary>
	/// Every element that matches; an empty array when none does or the array is null.
	/// </summary>
	public static T[] FindAll<T>(T[] array, Predicate<T> match)
	{
		return array == null ? new T[0] : Array.FindAll(array, match);
	}

	public static bool Contains<T>(T[] array, T item)
	{
		return IndexOf(array, item) >= 0;
	}

	/// <summary>
	/// The index of the first element equal to the item; -1 when none is or the array is null.
	/// </summary>
	public static int IndexOf<T>(T[] array, T item)
	{
		return array == null ? -1 : Array.IndexOf(array, item);
	}

	public static void ForEach<T>(T[] array, Action<T> action)
	{
		Array.ForEach(array, action);
	}

	public static void AddToArray<T>(ref T[] array, T item)
	{
		Array.Resize(ref array, array.Length + 1);
		array[array.Length - 1] = item;
	}

	public static void RemoveIndexFromArray<T>(ref T[] array, int index)
	{
		T[] result = new T[array.Length - 1];
		Array.Copy(array, 0, result, 0, index);
		Array.Copy(array, index + 1, result, index, array.Length - index - 1);
		array = result;
	}

	/// <summary>
	/// Removes the first element equal to the item; the array stays as it is when none is.
	/// </summary>
	public static void RemoveFromArray<T>(ref T[] array, T item)
	{
		int index = Array.IndexOf(array, item);
		if (index >= 0)
		{
			RemoveIndexFromArray(ref array, index);
		}
	}
}
