using System;
using System.Collections.Generic;
using System.Linq;

namespace survivAnt.Utils {
	/// <summary>
	/// An extension to the IEnumerable class to shuffle an IEnumerable.
	/// </summary>
	public static class IEnumerableExtensions {
		/// <summary>
		/// Enumerable shuffling in a RNG way. We copy the input IEnumerable to an array with <see cref="Enumerable.ToArray{TSource}"/>,
		/// iterate from the last element in the array to the first, and at each index assign the value at the indice to
		/// the maximum index, and the current value at that index to where the value came from. This results in a uniform
		/// shuffle of all elements in the enumerable array.
		/// </summary>
		/// <param name="source">The IEnumerable to shuffle.</param>
		/// <param name="rng">The RNG to be used when choosing a random index to increase randomness.</param>
		/// <typeparam name="T">The internal type of the IEnumerable to shuffle.</typeparam>
		/// <returns>The shuffeled IEnumerable.</returns>
		public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source, Random rng) {
			// Copies the input once, so the source is enumerated only a single time.
			T[] elements = source.ToArray();
			// Fisher-Yates run lazily: each step yields a random pick from the unchosen prefix
			// 0..i, then moves element i into the picked slot. Example: for 3 items, the first
			// step picks from 3, then from 2, then 1.
			for (int i = elements.Length - 1; i >= 0; i--) {
				// Next(i + 1) returns a value from 0 to i inclusive, so the picked element may be
				// i itself.
				int swapIndex = rng.Next(i + 1);
				yield return elements[swapIndex];
				elements[swapIndex] = elements[i];
			}
		}
	}
}
