/*
 * Queues actions from any thread and runs them, in the order added, in the agent's Update on
 * Unity's main thread. The queue is static and a lock guards both adding and draining. CheckAgent
 * runs on every add so that an agent exists to drain the queue. UnityMainThreadDispatcher only
 * forwards Enqueue to Add.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL
{
    [AddComponentMenu("")]
    public class NextFrameCall : AgentObject<NextFrameCall>
    {
        static readonly Queue<Action> _executionQueue = new Queue<Action>(16);

        void Update()
        {
            lock (_executionQueue)
            {
                // The loop drains until the queue is empty while holding the lock. The lock is
                // reentrant, so an action that enqueues from the main thread runs in this same
                // pass, and other threads wait until the pass ends.
                while (_executionQueue.Count > 0)
                {
                    _executionQueue.Dequeue().Invoke();
                }
            }
        }

        /// <summary>
        /// Call action in the next frame (asynchronous call)
        /// </summary>
        /// <param name="action">Action.</param>
        public static void Add(Action action)
        {
            if (HandleEditor(action))
            {
                return;
            }
            CheckAgent();
            lock (_executionQueue)
            {
                _executionQueue.Enqueue(action);
            }
        }
        /// <summary>
        /// Call action in the next frame (asynchronous call). If a matching call has already been added, it is not added again.
        /// </summary>
        /// <param name="action">Action.</param>
        public static void AddOneTimeCall(Action action)
        {
            if (HandleEditor(action))
            {
                return;
            }
            CheckAgent();
            // Matching uses delegate equality, so the same method on the same target counts as a
            // duplicate. Example: SavePrefs called three times in one frame queues
            // PlayerPrefs.Save once.
            lock (_executionQueue)
            {
                if (!Contains(action))
                {
                    _executionQueue.Enqueue(action);
                }
            }
        }
        public static void SavePrefs()
            => AddOneTimeCall(PlayerPrefs.Save);
        /// <summary>
        /// Check if the <see cref="NextFrameCall"/> action is in the queue in wait for nex first call.
        /// </summary>
        /// <param name="action">Action.</param>
        public static bool Contains(Action action)
        {
            // In the editor outside play mode this answers false without creating an agent.
            if (Application.isEditor && !Application.isPlaying)
            {
                return false;
            }
            CheckAgent();
            lock (_executionQueue)
            {
                return _executionQueue.Contains(action);
            }
        }

        static bool HandleEditor(Action action)
        {
            return false;
        }
    }
    /// <summary>
    /// A thread dispatcher that allows you to enqueue actions for
    /// execution on the main thread during Unity's Update() or
    /// Coroutine.
    /// </summary>
    public abstract class UnityMainThreadDispatcher : NextFrameCall
    {
        /// <summary>
        /// Call action in the next frame (asynchronous call)
        /// </summary>
        /// <param name="action">Action.</param>
        public static void Enqueue(Action action)
        {
            NextFrameCall.Add(action);
        }
    }
}
