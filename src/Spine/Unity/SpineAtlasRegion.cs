using UnityEngine;

namespace Spine.Unity {
	///<summary>Attribute for AtlasRegions. Use an atlasAssetField to choose which atlas asset to poll for regions from.</summary>
	public class SpineAtlasRegion : PropertyAttribute {
		public string atlasAssetField;
		/// <summary>
		/// The field name is only stored here; nothing is looked up or checked.
		/// </summary>
		public SpineAtlasRegion (string atlasAssetField = "") {
			this.atlasAssetField = atlasAssetField;
		}
	}
}
