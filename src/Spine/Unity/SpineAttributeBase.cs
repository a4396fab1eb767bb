/*
 * Abstract property attribute base holding a data field name and a startsWith string, both empty
 * by default.
 */
using UnityEngine;

namespace Spine.Unity {
	public abstract class SpineAttributeBase : PropertyAttribute {
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
	}
}
