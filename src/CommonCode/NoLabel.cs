using System;
using UnityEngine;

namespace CommonCode
{
	/// <summary>
	/// Marks a field that the inspector draws without its label.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class NoLabel : PropertyAttribute
	{
	}
}
