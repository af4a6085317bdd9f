/*
 * Pairs an Aspects value with an AnchorPreset, serialized for editing in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public struct ResolutionData
{
        public Aspects aspect;
        public AnchorPreset anchorPreset;
}
