/*
 * Drives the main menu from UI callbacks by swapping the Buttons and Credits objects between shown
 * and hidden. StartGame hides the buttons and loads the scene at build index 1, and QuitGame exits
 * the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace survivAnt.MainMenu
{
    public class MainMenuController : MonoBehaviour
    {
        public GameObject Buttons;
        public GameObject Credits;

        public void StartGame()
        {
            DisableButtons();
            SceneManager.LoadScene(1);
        }

        public void DisplayCredits()
        {
            ShowCredits();
        }

        public void QuitGame()
        {
            Application.Quit();
        }

        public void DisableButtons()
        {
            Buttons.SetActive(false);
        }

        public void ShowCredits()
        {
            DisableButtons();
            Credits.SetActive(true);
        }

        public void BackToMenu()
        {
            Credits.SetActive(false);
            Buttons.SetActive(true);
        }
    }
}
