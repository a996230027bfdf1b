/*
 * Drives the main menu scene through the Play helpers and checks what a user would see: buttons
 * hidden or shown, the game scene loaded, quitting requested and the fox patrolling its waypoints.
 */
using System.Linq;
using survivAnt.MainMenu;
using UnityEngine;
using Xunit;
using static survivAnt.Tests.Play;

namespace survivAnt.Tests
{
    public class MenuTests
    {
        [Fact]
        public void StartHidesTheButtonsAndLoadsTheGame()
        {
            Load(0);
            // The Buttons object is read before the press, so the assertion checks that same
            // object after Start.
            var buttons = Find<MainMenuController>().Buttons;
            Press("Start");
            Assert.False(buttons.activeSelf);
            Assert.Equal(1, Engine.SceneIndex);
        }

        [Fact]
        public void CreditsReplaceTheButtonsUntilBack()
        {
            Load(0);
            Press("Credits");
            Assert.True(Shown("CreditsText"));
            Assert.False(Shown("Buttons"));
            Press("Back");
            Assert.False(Shown("CreditsPanel"));
            Assert.True(Shown("Start"));
        }

        [Fact]
        public void QuitEndsThePlayer()
        {
            Load(0);
            Press("Quit");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void TheFoxWalksTheWayPointsInOrderAndBackToTheFirst()
        {
            Load(0);
            var fox = Find<FoxBehavior>();
            var points = fox.WayPointsParent.GetComponentsInChildren<WayPoint>().Select(w => w.Position).ToList();
            var visited = new System.Collections.Generic.List<int>();
            // Stops after 400 frames or once five visits are recorded, whichever comes first.
            for (int i = 0; i < 400 && visited.Count < 5; i++)
            {
                Frame();
                int near = points.FindIndex(p => Vector3.Distance(p, fox.transform.position) < 1);
                // A point is recorded only when it differs from the last one, so lingering near a
                // point counts once: nearest indices 0, 0, -1, 1 record [0, 1].
                if (near >= 0 && (visited.Count == 0 || visited.Last() != near)) visited.Add(near);
            }
            Assert.Equal(new[] { 0, 1, 2, 3, 0 }, visited);
        }
    }
}
