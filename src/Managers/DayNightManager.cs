/*
 * Advances a day cycle as a fraction from 0 to 1 and maps it to three phases, published through
 * the static Phase that other managers poll: Day below 0.6, ReturnHome up to 0.875 and Night up to
 * 1. Each frame it sets the sun's color and intensity for the current phase. When the fraction
 * wraps, it starts the next day by turning off the night lights, counting the day and respawning
 * resources, and on day 4 it starts the win check. Night turns on the camp fire and torches and
 * shows the shouts menu.
 */
using System.Collections;
using System.Linq;
using survivAnt.Behaviours;
using survivAnt.Props;
using UnityEngine;

namespace survivAnt.Managers
{
    public enum DayNightPhase
    {
        Day,
        ReturnHome,
        Night
    }

    public class DayNightManager : MonoBehaviour
    {
        [Range(0.0f, 1.0f)] public float currentTimeOfDay;

        public int DayNumber = 1;
        public float secondsInFullDay = 600f;
        public Light Sun;
        public Color DayColor = new Color(1f, 1f, 1f, 1f);
        public Color NightColor = new Color(0.46f, 0.55f, 0.68f, 1f);
        public float DayIntensity = 1f;
        public float NightIntensity = 0.8f;

        public GameObject DefendPoints;
        public GameObject CampFire;

        public Transform NightEnemyPopulationParent;

        public static DayNightPhase Phase { get; private set; }

        private BGMManager bgmManager;
        private ResourceSpawner resourceSpawner;
        private WinConditionManager winConditionManager;
        private UIManager uiManager;

        private TutorialManager tutorialManager;

        private Torch[] torchList;

        private void Awake()
        {
            bgmManager = GetComponent<BGMManager>();
            resourceSpawner = GetComponent<ResourceSpawner>();
            winConditionManager = GetComponent<WinConditionManager>();
            uiManager = GetComponent<UIManager>();
            tutorialManager = GetComponent<TutorialManager>();

            // Torches are gathered here, before Start turns them off, because
            // GetComponentsInChildren skips inactive objects by default.
            torchList = DefendPoints.GetComponentsInChildren<Torch>();
        }

        public float GetCurrentTimeOfDay()
        {
            return currentTimeOfDay;
        }

        private void Start()
        {
            TurnOffNightLights();
        }

        private void Update()
        {
            // With secondsInFullDay at 600, each second adds about 0.00167, so Day lasts 360
            // seconds, ReturnHome 165 and Night 75.
            currentTimeOfDay += Time.deltaTime / secondsInFullDay;
            if (currentTimeOfDay >= 1)
            {
                currentTimeOfDay = 0;

                TurnOffNightLights();

                DayNumber++;

                // This coroutine polls every five seconds until no enabled Fightable remains under
                // NightEnemyPopulationParent, then switches back to day music.
                StartCoroutine(NightEnemiesCheck());

                resourceSpawner.SpawnResources();

                uiManager.HideShoutsMenu();

                // The counter shows the days left until day 4, so on day 2 it reads 2.
                uiManager.UpdateDaysRemainingText(4 - DayNumber);

                if (DayNumber == 4)
                {
                    winConditionManager.StartCheckingForGameWinCondition();
                }
            }

            UpdateSun();
        }

        private void UpdateSun()
        {
            // Day Lightning

            if (currentTimeOfDay >= 0 && currentTimeOfDay < 0.6f)
            {
                Phase = DayNightPhase.Day;

                Sun.intensity = DayIntensity;
                Sun.color = DayColor;
            }
            // Night Lightning Transition
            else if (currentTimeOfDay >= 0.6f && currentTimeOfDay < 0.875f)
            {
                // The night music starts at 0.65, after the ants have started home at 0.6.
                if (currentTimeOfDay >= 0.65f) bgmManager.TransitionToNightMusic();

                if (DayNumber == 1)
                {
                    tutorialManager.ShowNightTutorial();
                }

                Phase = DayNightPhase.ReturnHome;
                // Lerp clamps its factor, so from 0.6 to 0.75 the blend is negative and the sun
                // keeps its day values. The sun then reaches night values at 0.875, and at 0.8125
                // it is halfway.
                float blend = (currentTimeOfDay - 0.75f) / 0.125f;
                Sun.color = Color.Lerp(DayColor, NightColor, blend);
                Sun.intensity = Mathf.Lerp(DayIntensity, NightIntensity, blend);
            }
            // Night Lightning
            else if (currentTimeOfDay >= 0.875f && currentTimeOfDay < 1)
            {
                // Night lights are turned on only on the frame that Phase first becomes Night,
                // because the phase is otherwise reassigned every frame.
                if (Phase != DayNightPhase.Night)
                    TurnOnNightLights();

                Phase = DayNightPhase.Night;

                uiManager.ShowShoutsMenu();

                if (currentTimeOfDay < 0.97f)
                {
                    Sun.intensity = NightIntensity;
                    Sun.color = NightColor;
                }
                else
                {
                    // The last 3% of the cycle fades back toward day; for example, 0.985 gives a
                    // blend of 0.5.
                    float blend = (currentTimeOfDay - 0.97f) / 0.03f;
                    Sun.color = Color.Lerp(NightColor, DayColor, blend);
                    Sun.intensity = Mathf.Lerp(NightIntensity, DayIntensity, blend);
                }
            }
        }

        private void TurnOnNightLights()
        {
            CampFire.SetActive(true);

            foreach (Torch torch in torchList)
            {
                torch.gameObject.SetActive(true);
            }
        }

        private void TurnOffNightLights()
        {
            CampFire.SetActive(false);

            foreach (Torch torch in torchList)
            {
                torch.gameObject.SetActive(false);
            }
        }

        private IEnumerator NightEnemiesCheck()
        {
            while (true)
            {
                // Only enabled Fightables count, so enemies whose Fightable has been disabled no
                // longer keep the night music playing.
                if (NightEnemyPopulationParent.GetComponentsInChildren<Fightable>().Where(f => f.enabled)
                        .Count() == 0)
                {
                    bgmManager.TransitionToDayMusic();
                    yield break;
                }

                yield return new WaitForSeconds(5);
            }
        }
    }
}
