/*
 * Helpers that load a scene and drive it as a user would. Each input call sets the Engine's state
 * and then steps one frame, so the effect is in place for the next assertion. All helpers share
 * the one static Engine and scene state, which is why parallel test runs are disabled for the
 * assembly.
 */
using System;
using survivAnt.Managers;
using survivAnt.Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace survivAnt.Tests
{
    /// <summary>Loads the player's scenes and drives them as a user would: buttons, keys, the mouse and time.</summary>
    public static class Play
    {
        /// <summary>
        /// Registers the scenes once, before any helper is first used.
        /// </summary>
        static Play() => Scenes.Register();

        public static void Load(int scene)
        {
            // Time.timeScale is static Unity state, so it is reset here rather than carried over
            // from an earlier test.
            Time.timeScale = 1;
            Engine.LoadScene(scene);
            Frame();
        }

        /// <summary>The game scene with the opening tutorial read through and the night one turned off.</summary>
        public static void StartGame()
        {
            Load(1);
            Press("Next");
            Press("Next");
            Press("Next");
            Find<TutorialManager>().ShowTutorial = false;
        }

        public static void Frame() => Engine.Step(Program.FrameLength);

        public static void Wait(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Program.FrameLength); i++) Frame();
        }

        public static bool WaitUntil(Func<bool> condition, float seconds)
        {
            // The condition is checked before each frame and the loop stops early once it holds.
            // The result is the last check, so false means the time ran out. Seconds are not
            // rounded here: a ratio of 2.5 allows up to three frames.
            for (int i = 0; i < seconds / Program.FrameLength && !condition(); i++) Frame();
            return condition();
        }

        public static void Key(KeyCode key)
        {
            Engine.PressKey(key);
            Frame();
        }

        public static void Click(float x, float z, int button = 0)
        {
            Engine.SetPointer(new Vector3(x, z, 0));
            Engine.PressMouse(button);
            Frame();
        }

        public static void Press(string name)
        {
            Engine.PressButton(Get<Button>(name));
            Frame();
        }

        public static void Hover(string name)
        {
            Engine.SetHovered(name == null ? null : Scenes.UI[name]);
            Frame();
        }

        public static T Get<T>(string name) => Scenes.UI[name].GetComponent<T>();

        public static string Text(string name) => Get<Text>(name).text;

        public static bool Shown(string name) => Scenes.UI[name].activeInHierarchy;

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        public static T[] FindAll<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();
    }
}
