/*
 * Holds one mushroom's size, the Transform a jumper attaches to and its jump limit, and replays
 * its Spine "animation" clip once on track 0 when touched.
 */
using UnityEngine;
using Spine.Unity;

public class Mushroom : MonoBehaviour
{
    public MushroomSize size;

    [SerializeField] private Transform _bindingPoint;
    [SerializeField] private int _maxJumps;

    private SkeletonAnimation _skeletonAnimation;

    private void Awake()
    {
        _skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    public void TouchAnimation()
    {
        _skeletonAnimation.state.SetAnimation(0, "animation", false);
    }

    public Transform GetBindingPoint()
    {
        return _bindingPoint;
    }

    public int GetMaxJumps()
    {
        return _maxJumps;
    }
}
