/*
 * Array versions of Find, Exists and Contains, each passing straight to the matching System.Array
 * static method.
 */
using System;

namespace torvinex.common.extensions
{
	/// <summary>
	/// The List searches, on plain arrays.
	/// </summary>
	public static class ArrayExtensions
	{
		public static T Find<T>(this T[] array, Predicate<T> match)
		{
			return Array.Find(array, match);
		}

		public static bool Exists<T>(this T[] array, Predicate<T> match)
		{
			return Array.Exists(array, match);
		}

		public static bool Contains<T>(this T[] array, T item)
		{
			// IndexOf returns -1 when the item is absent.
			return Array.IndexOf(array, item) >= 0;
		}
	}
}
