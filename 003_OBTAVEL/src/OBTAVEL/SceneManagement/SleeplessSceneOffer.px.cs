/*
 * Marked with the scene-offer attribute, this offer supplies a fixed set of entry, intro,
 * distribution and final scene names. ScenesList returns that same instance each time.
 */
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL.Extensions;

namespace OBTAVEL.SceneManagement
{
    [InitializeSceneOffer]
    public class SleeplessSceneOffer: SleeplessSceneBaseOffer {
					
        /// <summary>
        /// Scenes.Intro is listed twice; the HashSet keeps one copy of equal values, so the repeat
        /// adds no entry.
        /// </summary>
        private readonly HashSet<string> slepless_scenes = new HashSet<string> {
            Scenes.BerriesEntry,
            Scenes.Intermediate,
            Scenes.Intro,
            Scenes.MushroomsEntry,
            Scenes.TiesDistribution,
            Scenes.Final,
            Scenes.Intro
        };
			
        public override HashSet<string> ScenesList() {
            return slepless_scenes;
        }
    }
}
