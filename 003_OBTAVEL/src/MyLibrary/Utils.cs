/*
 * Small shared helpers: random music, desynchronised animations, random picks without repeats, and
 * snapshots of sprite sorting.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using System;
using System.Linq;
using OBTAVEL;
using OBTAVEL.Audio;

namespace MyLibrary
{
    public static class Utils
    {
        static readonly string _musicPrefix = "Loop";

        public static void PlayRandomMusic()
        {
            // The integer Range excludes 20, so the track names run from "Loop1" to "Loop19".
            AudioControllerBase.PlayMusic(_musicPrefix + UnityEngine.Random.Range(1, 20), 0.4f , true);
        }

        public static void AnimationDesync(List<Animator> animators, string animationName, int layer = -1)
        {
            animators.ForEach(a =>
            {
                // Each animator starts at a random normalized time between 0 and 1, so identical
                // animations play out of phase. Layer -1 lets Unity pick the layer.
                a.Play(animationName, layer, UnityEngine.Random.Range(0, 1f));
            });
        }

        public static void AnimationSpineDesync(List<SkeletonAnimation> animations, string animationName, bool loop = true)
        {
            animations.ForEach(a =>
            {
                // The start offset is up to 15/30 = 0.5 seconds into the animation, on track 0.
                a.state.SetAnimation(0, animationName, loop).trackTime = UnityEngine.Random.Range(0f, 15f) / 30f;
            });
        }
    }

    public class EliminateRandom<T> where T : class
    {
        List<T> objects;
        List<T> usedObjects;

        public EliminateRandom(List<T> objects)
        {
            this.objects = objects;
            usedObjects = new List<T>();
        }

        public T GetRandomObject()
        {
            // Once every object has been handed out, the used set resets and the cycle starts
            // over. With an empty list, the pick below throws.
            if (usedObjects.Count() == objects.Count) usedObjects.Clear();

            // Returns an unused object picked at random.
            T new_obj = objects.Where(o => !usedObjects.Contains(o)).ToList().GetRandomElement();
            usedObjects.Add(new_obj);

            return new_obj;
        }
    }

    public class SortingSave
    {
        public SpriteRenderer spriteRendrer;
        public string sortingLayer;
        public int sortingOrder;

        public SortingSave(SpriteRenderer spriteRendrer)
        {
            // Captures the layer and order at construction time. Later changes to the renderer are
            // not reflected.
            sortingLayer = spriteRendrer.sortingLayerName;
            sortingOrder = spriteRendrer.sortingOrder;
            this.spriteRendrer = spriteRendrer;
        }
    }
}
