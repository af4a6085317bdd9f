/*
 * Pairs the skeleton data asset with the live Skeleton instance.
 */
using UnityEngine;

namespace Spine.Unity {
	public interface ISkeletonComponent {
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}
}
