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
}
