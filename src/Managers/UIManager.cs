/*
 * Owns the in-game HUD and its modal panels, reading state from ResourceManager, AntManager,
 * UpgradeManager, QueenShoutsManager and DayNightManager, which must sit on the same GameObject.
 * Callers push refreshes through the Update methods. The Toggle and Show methods route through
 * ShowPanel and HideActivePanel, which keep one panel in activePanel, fade it with LeanTween, and
 * tie Time.timeScale and IsGamePaused to that panel and the tutorial box. The tutorial box pauses
 * at once and sets IgnoreInputs, and a panel that finishes fading out does not unpause while the
 * box is up.
 */
using UnityEngine.SceneManagement;

namespace survivAnt.Managers
{
    using UnityEngine;
    using UnityEngine.UI;


    public class UIManager : MonoBehaviour
    {
        public Text resourceDisplayText;
        public GameObject InfoPanel;
        public GameObject UpgradesPanel;
        public GameObject PauseMenu;
        public GameObject HelpPanel;
        public GameObject Tooltip;

        public GameObject ShoutsMenu;
        public Slider TimeOfDaySlider;
        public Text DaysRemaining;

        /// <summary>
        /// True while a panel or the tutorial holds Time.timeScale at 0. Every write in this class
        /// sets it together with the time scale.
        /// </summary>
        public bool IsGamePaused { get; private set; }
        /// <summary>
        /// This class sets it while the tutorial box is up and clears it when the box closes; it
        /// never reads it.
        /// </summary>
        public bool IgnoreInputs { get; set; }

        /// <summary>
        /// Holds the panel last opened through ShowPanel. It becomes null as soon as
        /// HideActivePanel starts fading that panel, even though the panel is still visible.
        /// </summary>
        public GameObject CurrentPanel
        {
            get { return activePanel != null ? activePanel.gameObject : null; }
        }

        public Text WorkerHealthText;
        public Text WorkerAttackText;
        public Text WorkerDefenseText;
        public Text WorkerSpeedText;
        public Text WorkerCooldownText;
        public Text WorkerHarvestText;

        public Text FighterHealthText;
        public Text FighterAttackText;
        public Text FighterDefenseText;
        public Text FighterSpeedText;
        public Text FighterCooldownText;
        public Text FighterHarvestText;

        public Text CurrentPopulationText;
        public Text SpawnIntervalText;
        public Text SpawnRateText;
        public Text AntHillHealthText;
        public Text AntHillDefenseText;

        public Button GreenEnergyButton;

        public Button PowerOfNature1Button;
        public Button PowerOfNature2Button;
        public Button PowerOfNature3Button;

        public Button DeffensiveMeasures1Button;
        public Button DeffensiveMeasures2Button;
        public Button DeffensiveMeasures3Button;

        public Button HarderBetterFasterStrongerButton;
        public Button GodSaveTheQueenButton;
        public Button HusaksChildrenButton;

        public Button ShoutAlkaloidTeethButton;
        public Button ShoutQueenStereoidsButton;
        public Button ShoutGasOfHerMajestyButton;
        public Button ShoutBloodyHellButton;

        public Image ShoutLine1;
        public Image ShoutLine2;
        public Image ShoutLine3;

        public Image PowerOfNatureLine1;
        public Image PowerOfNatureLine2;
        public Image DefensiveMeasuresLine1;
        public Image DefensiveMeasuresLine2;

        public Button ShoutAlkaloidTeeth;
        public Button ShoutQueensStereoids;
        public Button ShoutGasOfHerMajesty;
        public Button ShoutBloodyHell;

        public GameObject TutorialBox;
        public Text TutorialText;

        private ResourceManager resourceManager;
        private AntManager antManager;
        private UpgradeManager upgradeManager;
        private QueenShoutsManager queenShoutsManager;
        private DayNightManager dayNightManager;
        private RectTransform activePanel;

        /// <summary>
        /// Tints for finished upgrades and for locked ones. A half-transparent white marks an
        /// upgrade that can be bought now.
        /// </summary>
        private Color usedColor = new Color(0.57f, 0.95f, 0.78f, 0.5f);
        private Color disabledColor = new Color(0f, 0f, 0f, 0.5f);

        private void Awake()
        {
            this.resourceManager = this.GetComponent<ResourceManager>();
            this.antManager = this.GetComponent<AntManager>();
            this.upgradeManager = this.GetComponent<UpgradeManager>();
            this.queenShoutsManager = this.GetComponent<QueenShoutsManager>();
            this.dayNightManager = this.GetComponent<DayNightManager>();

            // Panels start hidden, so the first Toggle call sees activeSelf false and opens them.
            this.InfoPanel.SetActive(false);
            this.UpgradesPanel.SetActive(false);
            this.PauseMenu.SetActive(false);
            this.ShoutsMenu.SetActive(false);
        }

        private void Start()
        {
            this.UpdateShoutsMenu();
            this.UpdateResourceText();
            // Hidden here so the fade-out completion in HideActivePanel finds no tutorial up
            // unless ShowTutorial has opened it.
            this.TutorialBox.SetActive(false);
        }

        private void Update()
        {
            // Polled every frame, including while paused, since Update still runs at a time scale
            // of 0.
            this.TimeOfDaySlider.value = this.dayNightManager.GetCurrentTimeOfDay();
        }

        public void UpdateDaysRemainingText(int value)
        {
            this.DaysRemaining.text = value.ToString();
        }

        public void UpdateShoutsMenu()
        {
            // A shout button is shown only once its upgrade is purchased, and can be pressed only
            // while QueenShoutsManager reports it available.
            this.ShoutAlkaloidTeeth.gameObject.SetActive(this.upgradeManager.ShoutAlkaloidTeethPurchased);
            this.ShoutQueensStereoids.gameObject.SetActive(this.upgradeManager.ShoutQueenStereoidsPurchased);
            this.ShoutGasOfHerMajesty.gameObject.SetActive(this.upgradeManager.ShoutGasOfHerMajestyPurchased);
            this.ShoutBloodyHell.gameObject.SetActive(this.upgradeManager.ShoutBloodyHellPurchased);

            this.ShoutAlkaloidTeeth.interactable = this.queenShoutsManager.IsAlkaloidTeethShoutAvailable();
            this.ShoutQueensStereoids.interactable = this.queenShoutsManager.IsQueensSteroidsShoutAvailable();
            this.ShoutGasOfHerMajesty.interactable = this.queenShoutsManager.IsGasOfHerMajestyShoutAvailable();
            this.ShoutBloodyHell.interactable = this.queenShoutsManager.IsBloodyHellShoutAvailable();
        }

        public void UpdateInfoPanelTexts()
        {
            // Values are copied as text at call time, so changes appear only when this runs again,
            // as ToggleInfoPanel does before opening or closing.
            this.WorkerHealthText.text = this.antManager.WorkerProperties.Health.ToString();
            this.WorkerAttackText.text = this.antManager.WorkerProperties.Attack.ToString();
            this.WorkerDefenseText.text = this.antManager.WorkerProperties.Defense.ToString();
            this.WorkerSpeedText.text = this.antManager.WorkerProperties.Speed.ToString();
            this.WorkerCooldownText.text = this.antManager.WorkerProperties.AttackCooldown.ToString();
            this.WorkerHarvestText.text = this.antManager.WorkerProperties.Harvest.ToString();

            this.FighterHealthText.text = this.antManager.FighterProperties.Health.ToString();
            this.FighterAttackText.text = this.antManager.FighterProperties.Attack.ToString();
            this.FighterDefenseText.text = this.antManager.FighterProperties.Defense.ToString();
            this.FighterSpeedText.text = this.antManager.FighterProperties.Speed.ToString();
            this.FighterCooldownText.text = this.antManager.FighterProperties.AttackCooldown.ToString();
            this.FighterHarvestText.text = this.antManager.FighterProperties.Harvest.ToString();

            this.CurrentPopulationText.text = this.antManager.GetAllAnts().Length.ToString();
            this.SpawnIntervalText.text = this.antManager.SpawnInterval + " s";
            this.SpawnRateText.text = this.antManager.SpawnRate.ToString();
            this.AntHillDefenseText.text = this.antManager.AntHill.Fightable.Defense.ToString();
            this.AntHillHealthText.text = this.antManager.AntHill.Fightable.Health.ToString();
        }

        public void UpdateUpgradePanelButtons()
        {
            this.SetButton(this.GreenEnergyButton, this.upgradeManager.IsGreenEnergyUpgradeAvailable(), this.upgradeManager.GreenEnergyUsed);

            this.SetButton(this.PowerOfNature1Button, this.upgradeManager.IsPowerOfNature1UpgradeAvailable(), this.upgradeManager.PowerOfNature1Used);
            this.PowerOfNatureLine1.color = this.upgradeManager.PowerOfNature1Used ? new Color(1f, 1f, 1f, 0.5f) : this.disabledColor;
            this.PowerOfNatureLine1.color = this.upgradeManager.PowerOfNature2Used ? this.usedColor : this.PowerOfNatureLine1.color;
            this.SetButton(this.PowerOfNature2Button, this.upgradeManager.IsPowerOfNature2UpgradeAvailable(), this.upgradeManager.PowerOfNature2Used);
            this.PowerOfNatureLine2.color = this.upgradeManager.PowerOfNature2Used ? new Color(1f, 1f, 1f, 0.5f) : this.disabledColor;
            this.PowerOfNatureLine2.color = this.upgradeManager.PowerOfNature3Used ? this.usedColor : this.PowerOfNatureLine2.color;
            this.SetButton(this.PowerOfNature3Button, this.upgradeManager.IsPowerOfNature3UpgradeAvailable(), this.upgradeManager.PowerOfNature3Used);

            this.SetButton(this.DeffensiveMeasures1Button, this.upgradeManager.IsDeffensiveMeasures1UpgradeAvailable(), this.upgradeManager.DefensiveMeasures1Used);
            this.DefensiveMeasuresLine1.color = this.upgradeManager.DefensiveMeasures1Used ? new Color(1f, 1f, 1f, 0.5f) : this.disabledColor;
            this.DefensiveMeasuresLine1.color = this.upgradeManager.DefensiveMeasures2Used ? this.usedColor : this.DefensiveMeasuresLine1.color;
            this.SetButton(this.DeffensiveMeasures2Button, this.upgradeManager.IsDeffensiveMeasures2UpgradeAvailable(), this.upgradeManager.DefensiveMeasures2Used);
            this.DefensiveMeasuresLine2.color = this.upgradeManager.DefensiveMeasures2Used ? new Color(1f, 1f, 1f, 0.5f) : this.disabledColor;
            this.DefensiveMeasuresLine2.color = this.upgradeManager.DefensiveMeasures3Used ? this.usedColor : this.DefensiveMeasuresLine2.color;
            this.SetButton(this.DeffensiveMeasures3Button, this.upgradeManager.IsDeffensiveMeasures3UpgradeAvailable(), this.upgradeManager.DefensiveMeasures3Used);

            this.SetButton(this.HarderBetterFasterStrongerButton, this.upgradeManager.IsHarderBetterFasterStrongerUpgradeAvailable(), this.upgradeManager.HarderBetterFasterStrongerUsed);
            this.SetButton(this.GodSaveTheQueenButton, this.upgradeManager.IsGodSaveTheQueenUpgradeAvailable(), this.upgradeManager.GodSaveTheQueenUsed);
            this.SetButton(this.HusaksChildrenButton, this.upgradeManager.IsHusaksChildrenUpgradeAvailable(), this.upgradeManager.HusaksChildrenUsed);

            this.SetButton(this.ShoutAlkaloidTeethButton, this.upgradeManager.IsShoutAlkaloidTeethUpgradeAvailable(), this.upgradeManager.ShoutAlkaloidTeethPurchased);
            // Shout lines follow the same two-step rule, keyed on the purchase flags instead of
            // the used flags.
            this.ShoutLine1.color = this.upgradeManager.ShoutAlkaloidTeethPurchased ? new Color(1f, 1f, 1f, 0.5f) : this.disabledColor;
            this.ShoutLine1.color = this.upgradeManager.ShoutQueenStereoidsPurchased ? this.usedColor : this.ShoutLine1.color;
            this.SetButton(this.ShoutQueenStereoidsButton, this.upgradeManager.IsShoutQueenStereoidsUpgradeAvailable(), this.upgradeManager.ShoutQueenStereoidsPurchased);
            this.ShoutLine2.color = this.upgradeManager.ShoutQueenStereoidsPurchased ? new Color(1f, 1f, 1f, 0.5f) : this.disabledColor;
            this.ShoutLine2.color = this.upgradeManager.ShoutGasOfHerMajestyPurchased ? this.usedColor : this.ShoutLine2.color;
            this.SetButton(this.ShoutGasOfHerMajestyButton, this.upgradeManager.IsShoutGasOfHerMajestyUpgradeAvailable(), this.upgradeManager.ShoutGasOfHerMajestyPurchased);
            this.ShoutLine3.color = this.upgradeManager.ShoutGasOfHerMajestyPurchased ? new Color(1f, 1f, 1f, 0.5f) : this.disabledColor;
            this.ShoutLine3.color = this.upgradeManager.ShoutBloodyHellPurchased ? this.usedColor : this.ShoutLine3.color;
            this.SetButton(this.ShoutBloodyHellButton, this.upgradeManager.IsShoutBloodyHellUpgradeAvailable(), this.upgradeManager.ShoutBloodyHellPurchased);
        }

        /// <summary>
        /// Availability wins over the used flag: an available button is white and pressable even
        /// when used is true. Otherwise it is not interactable and takes usedColor when used, or
        /// disabledColor when not. Each button passed in needs an Image on its own GameObject.
        /// </summary>
        private void SetButton(Button button, bool available, bool used) 
        {
            button.interactable = available;
            if (available) 
            {
                button.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
            }
            else if (used)
            {
                button.GetComponent<Image>().color = usedColor;
            }
            else 
            {
                button.GetComponent<Image>().color = disabledColor;
            }
        }

        public void UpdateResourceText()
        {
            this.resourceDisplayText.text = this.resourceManager.CollectedResources.ToString();
        }

        public void HideAllPanels()
        {
            // With a panel open, only that panel fades, and the pause lifts when the fade ends.
            // With none open, the listed panels and the tooltip are hidden at once and the time
            // scale is reset immediately.
            if (this.activePanel != null)
            {
                this.HideActivePanel();
            }
            else
            {
                Time.timeScale = 1;
                this.IsGamePaused = false;
                this.InfoPanel.SetActive(false);
                this.UpgradesPanel.SetActive(false);
                this.PauseMenu.SetActive(false);
                this.Tooltip.SetActive(false);
            }
        }

        public void HideActivePanel()
        {
            Tooltip.SetActive(false);

            if (this.activePanel != null)
            {
                // The field is cleared before the fade and the panel is captured in a local. A
                // ShowPanel call during the fade therefore keeps its own panel, even this one, and
                // the pause stays while that panel or the tutorial is up.
                var panelToDisable = this.activePanel;
                this.activePanel = null;
                // setUseEstimatedTime lets the fade progress while Time.timeScale is 0, which it
                // is whenever a panel has finished opening.
                LeanTween.alpha(panelToDisable, 0f, 0.3f).setUseEstimatedTime(true).setOnComplete(() =>
                {
                    if (panelToDisable != this.activePanel) panelToDisable.gameObject.SetActive(false);

                    if (this.activePanel == null && !this.TutorialBox.activeSelf)
                    {
                        Time.timeScale = 1;
                        this.IsGamePaused = false;
                    }
                    Tooltip.SetActive(false);
                });
            }
        }

        /// <summary>
        /// HideActivePanel runs first, so any other open panel fades out. The pause is applied only
        /// after the 0.3 s fade-in to alpha 0.5 completes, so IsGamePaused stays false while the
        /// panel is appearing.
        /// </summary>
        public void ShowPanel(GameObject panel)
        {
            this.HideActivePanel();
            this.activePanel = panel.GetComponent<RectTransform>();
            panel.SetActive(true);
            LeanTween.alpha(this.activePanel, 0.5f, 0.3f).setUseEstimatedTime(true).setOnComplete(() =>
            {
                Time.timeScale = 0;
                this.IsGamePaused = true;
            });
        }

        public void ToggleUpgradesPanel()
        {
            this.UpdateUpgradePanelButtons();
            // The buttons are refreshed before the check so the panel shows current state. A panel
            // that is still fading out is still activeSelf, so toggling it then calls
            // HideActivePanel again; with activePanel already null, that call only hides the
            // tooltip.
            if (!this.UpgradesPanel.activeSelf)
            {
                this.ShowPanel(this.UpgradesPanel);
            }
            else
            {
                this.HideActivePanel();
            }
        }

        internal void ToggleInfoPanel()
        {
            this.UpdateInfoPanelTexts();
            if (!this.InfoPanel.activeSelf)
            {
                this.ShowPanel(this.InfoPanel);
            }
            else
            {
                this.HideActivePanel();
            }
        }

        public void TogglePauseMenu()
        {
            if (!this.PauseMenu.activeSelf)
            {
                this.ShowPanel(PauseMenu);
            }
            else
            {
                this.HideActivePanel();
            }
        }

        public void ShowHelpMenu()
        {
            // There is no toggle for HelpPanel here, and HideAllPanels does not hide it directly,
            // so it closes only while it is activePanel.
            ShowPanel(HelpPanel);
        }

        public void QuitToMenu()
        {
            // Time.timeScale is global and carries over into the loaded scene, so it is reset
            // before loading build index 0.
            Time.timeScale = 1;
            this.IsGamePaused = false;
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// The shouts menu is not a panel: it neither pauses the game nor touches activePanel. Its
        /// buttons are refreshed on both show and hide.
        /// </summary>
        public void ShowShoutsMenu()
        {
            this.UpdateShoutsMenu();
            this.ShoutsMenu.SetActive(true);
        }

        public void HideShoutsMenu()
        {
            this.UpdateShoutsMenu();
            this.ShoutsMenu.SetActive(false);
        }

        public void ShowTutorial()
        {
            // HideAllPanels runs first, then the pause is set at once instead of after a fade. The
            // box is active before any panel fade-out completes, so that completion leaves the
            // game paused.
            this.HideAllPanels();
            Time.timeScale = 0;
            this.IsGamePaused = true;
            this.IgnoreInputs = true;
            this.TutorialBox.SetActive(true);
        }

        public void ChangeTutorialText(string s)
        {
            this.TutorialText.text = s;
        }

        public void HideTutorial()
        {
            // Lifts the pause and input block regardless of activePanel.
            Time.timeScale = 1;
            this.IsGamePaused = false;
            IgnoreInputs = false;
            this.TutorialBox.SetActive(false);
        }
    }
}
