/*
 * Adds last-index and membership tests to Range, treating it as count consecutive integers
 * starting at from.
 */
using System;
using UnityEngine.SocialPlatforms;

namespace Prinovio
{
	static class RangeExtensions
	{
	    public static int Last(this Range range) {
	       if (range.count == 0) throw new InvalidOperationException("Empty range has no to()");
	       // For from 5 and count 3 this gives 7; Contains uses the same half-open bound.
	       return range.from + range.count - 1;
	    }

		public static bool Contains(this Range range, int num)
		{
			return num >= range.from && num < range.from + range.count;
		}
	}
}
