/*
 * Base Unity property attribute for single fields, holding two strings that default to empty and
 * an includeNone flag that defaults to true.
 */
using UnityEngine;

namespace Spine.Unity {
	[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class SpineAttributeBase : PropertyAttribute {
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
		public bool includeNone = true;
	}
}
