/*
 * Reports presses of keys from a static list, Escape by default, to static subscribers by polling
 * in the agent's Update. Subscribing through OnKeyPressed creates and enables the agent. The last
 * unsubscribe, or removing the last key, disables it so Update stops polling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL
{
    [AddComponentMenu("")]
    /// <summary>
    /// Обработчик нажатий на клавиатуру в конкретном контексте.
    /// </summary>
    public class KeyListener : AgentObject<KeyListener>
    {
        /// <summary>
        /// Static, so added keys outlast any single agent; AddKey never adds a key twice.
        /// </summary>
        static List<KeyCode> keys_to_check = new List<KeyCode>
        {
            KeyCode.Escape
        };
        static event Action<KeyCode> on_key_pressed;
        /// <summary>
        /// Важно не использовать для локальных изменений контекста, сбрасывается при закрытии правильно, только при смене полностью.
        /// </summary>
        public static event Action<KeyCode> OnKeyPressed
        {
            add
            {
                CheckAgent();
                on_key_pressed += value;
                if(agent)
                {
                    agent.enabled = true;
                }
            }
            remove
            {
                on_key_pressed -= value;
                if(on_key_pressed == null && agent)
                {
                    agent.enabled = false;
                }
            }
        }
        public static void AddKey(KeyCode key, Action<KeyCode> on_pressed = null)
        {
            // RemoveKey disables the agent when the list empties, so adding the first key again
            // re-enables it, but only when some handler would receive the press.
            if(keys_to_check.Count == 0 && agent)
            {
                if (on_pressed != null || on_key_pressed != null)
                {
                    agent.enabled = true;
                }
            }
            if (!keys_to_check.Contains(key))
            {
                keys_to_check.Add(key);
            }
            if (on_pressed != null)
            {
                OnKeyPressed += on_pressed;
            }
        }
        public static void RemoveKey(KeyCode key)
        {
            keys_to_check.Remove(key);
            if (keys_to_check.Count == 0 && agent)
            {
                agent.enabled = false;
            }
        }

        protected void Awake()
        {
            base.Awake();
            // A newly created agent stays disabled until something subscribes.
            if(on_key_pressed == null)
            {
                enabled = false;
            }
        }
        protected void Update()
        {
            for (int i = 0; i < keys_to_check.Count; i++)
            {
                // GetKeyDown is true only in the frame the key goes down, so a held key is
                // reported once.
                if(Input.GetKeyDown(keys_to_check[i]))
                {
                    on_key_pressed(keys_to_check[i]);
                }
            }
        }
    }
}
