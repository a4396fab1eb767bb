/*
 * Property attribute that stores the name of an atlas asset field, which is passed through its
 * constructor.
 */
using UnityEngine;

namespace Spine.Unity {
	public class SpineAtlasRegion : PropertyAttribute {
		public string atlasAssetField;

		public SpineAtlasRegion (string atlasAssetField = "") {
			this.atlasAssetField = atlasAssetField;
		}
	}
}
