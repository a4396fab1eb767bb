/*
 * Base for constraint components that sit on a skeleton utility bone. On enable it caches its own
 * SkeletonUtilityBone and the SkeletonUtility found in its parents, then registers with it. On
 * disable it unregisters, and subclasses supply DoUpdate.
 */
using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// RequireComponent keeps a SkeletonUtilityBone on this object, so the GetComponent call in
	/// OnEnable has a bone to find.
	/// </summary>
	[RequireComponent(typeof(SkeletonUtilityBone)), ExecuteInEditMode]
	public abstract class SkeletonUtilityConstraint : MonoBehaviour {
		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;

		public abstract void DoUpdate();

		protected virtual void OnEnable () {
			utilBone = GetComponent<SkeletonUtilityBone>();
			skeletonUtility = transform.GetComponentInParent<SkeletonUtility>();
			skeletonUtility.RegisterConstraint(this);
		}

		protected virtual void OnDisable () {
			skeletonUtility.UnregisterConstraint(this);
		}
	}
}
