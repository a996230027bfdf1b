using UnityEngine;

namespace survivAnt.Managers
{
    public class ControlsManager : MonoBehaviour
    {
        public static bool TagsVisible = false;

        private PheromoneManager pheromoneManager;
        private UIManager uiManager;
        private QueenShoutsManager queenShoutsManager;

        private void Awake()
        {
            pheromoneManager = GetComponent<PheromoneManager>();
            uiManager = GetComponent<UIManager>();
            queenShoutsManager = GetComponent<QueenShoutsManager>();
        }

        private void Update()
        {
            if (uiManager.IgnoreInputs) return;

            if (Input.GetKeyDown(KeyCode.T))
            {
                TagsVisible = !TagsVisible;
            }

            if (Input.GetKeyDown(KeyCode.F))
            {
                pheromoneManager.SwitchPlacingPheromone(!pheromoneManager.PlacingPheromone);
            }

            if (Input.GetKeyDown(KeyCode.I))
            {
                uiManager.ToggleInfoPanel();
            }

            if (Input.GetKeyDown(KeyCode.U))
            {
                uiManager.ToggleUpgradesPanel();
            }

            // The else-if chain fires at most one shout per frame, with Q taking precedence, then
            // W, E and R.
            if (Input.GetKeyDown(KeyCode.Q))
                queenShoutsManager.AlkaloidTeethShout();
            else if (Input.GetKeyDown(KeyCode.W))
                queenShoutsManager.QueensSteroidsShout();
            else if (Input.GetKeyDown(KeyCode.E))
                queenShoutsManager.GasOfHerMajestyShout();
            else if (Input.GetKeyDown(KeyCode.R))
                queenShoutsManager.BloodyHellShout();

            if (Input.GetMouseButtonDown(1))
            {
                uiManager.HideAllPanels();
                pheromoneManager.SwitchPlacingPheromone(false);
            }

            // Escape backs out of one state at a time. An open info or upgrades panel closes
            // first, otherwise pheromone placement is cancelled, and only when neither applies
            // does the pause menu toggle.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (uiManager.InfoPanel.activeSelf || uiManager.UpgradesPanel.activeSelf)
                    uiManager.HideActivePanel();
                else if (pheromoneManager.PlacingPheromone)
                    pheromoneManager.SwitchPlacingPheromone(false);
                else
                    uiManager.TogglePauseMenu();
            }
        }
    }
}
