/*
 * Drives two click-through message sequences in the UIManager tutorial box: the game-start
 * messages from Start, and the first-night messages once, from ShowNightTutorial. Each sequence
 * keeps its own index and showing flag. Next advances whichever flag is set and hides the box
 * after the last message, which also lifts the pause UIManager applied when it showed the box.
 */
namespace survivAnt.Managers
{
    using System.Collections.Generic;
    using UnityEngine;

    public class TutorialManager : MonoBehaviour
    {
        private UIManager uiManager;

        public bool ShowTutorial = true;
        public List<string> GameStartMessages = new List<string>();
        public List<string> FirstNightMessages = new List<string>();

        private bool shownNightTutorial = false;
        private int gameTutorialIndex = 0;
        private int nightTutorialIndex = 0;
        private bool showingDay;
        private bool showingNight;

        private void Awake()
        {
            this.uiManager = this.GetComponent<UIManager>();
        }

        private void Start()
        {
            // When ShowTutorial is set, GameStartMessages must hold at least one entry, or the
            // first read is out of range.
            if (ShowTutorial)
            {
                this.uiManager.ShowTutorial();
                this.showingDay = true;
                this.uiManager.ChangeTutorialText(GameStartMessages[gameTutorialIndex]);
            }
        }

        public void ShowNightTutorial()
        {
            // shownNightTutorial is set before anything is shown, so later calls do nothing even
            // after the sequence is closed.
            if (ShowTutorial && !this.shownNightTutorial)
            {
                this.shownNightTutorial = true;
                this.uiManager.ShowTutorial();
                this.showingNight = true;
                this.uiManager.ChangeTutorialText(FirstNightMessages[nightTutorialIndex]);
            }
        }

        public void Next()
        {
            if (this.showingDay)
            {
                // With three messages, Start shows index 0 and two Next calls show 1 and 2. The
                // third Next hides the box without moving the index.
                if (this.gameTutorialIndex < GameStartMessages.Count - 1)
                {
                    this.gameTutorialIndex++;
                    this.uiManager.ChangeTutorialText(GameStartMessages[gameTutorialIndex]);
                }
                else
                {
                    this.showingDay = false;
                    this.uiManager.HideTutorial();
                }
            }

            // This is checked separately from the day branch, so if both flags are set, one Next
            // advances both sequences.
            if (this.showingNight)
            {
                if (this.nightTutorialIndex < FirstNightMessages.Count - 1)
                {
                    this.nightTutorialIndex++;
                    this.uiManager.ChangeTutorialText(FirstNightMessages[nightTutorialIndex]);
                }
                else
                {
                    this.showingNight = false;
                    this.uiManager.HideTutorial();
                }
            }
        }
    }
}
