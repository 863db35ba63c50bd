using System;
using System.Collections.Generic;

/// <summary>
/// Random picks from a seed: the same seed gives the same picks.
/// </summary>
public class SARandom
{
	private readonly Random random;

	/// <summary>
	/// The seed values are combined into one seed.
	/// </summary>
	public SARandom(int[] seed)
	{
		int combined = 17;
		foreach (int value in seed)
		{
			combined = combined * 31 + value;
		}
		random = new Random(combined);
	}

	/// <summary>
	/// One item, each as likely; the default value when there are none.
	/// </summary>
	public T PickOne<T>(IList<T> items)
	{
		if (items == null || items.Count == 0)
		{
			return default(T);
		}
		return items[random.Next(items.Count)];
	}
}
