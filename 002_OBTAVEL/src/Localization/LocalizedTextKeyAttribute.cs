/*
 * Marks a single field with a PropertyAttribute that an editor property drawer can pick up.
 */
using UnityEngine;

namespace OBTAVEL.Localization
{
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class LocalizedTextKeyAttribute : PropertyAttribute
	{
		public LocalizedTextKeyAttribute()
		{
		}
	}
}
