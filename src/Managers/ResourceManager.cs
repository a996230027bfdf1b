/*
 * Holds the colony's resource count, which Awake sets to StartingResources. Returning ants add
 * their whole harvest and are emptied. Pay subtracts without checking, so callers test CanPayFor
 * first, and both paths refresh the UI.
 */
using survivAnt.Units;
using UnityEngine;

namespace survivAnt.Managers
{
    public class ResourceManager : MonoBehaviour
    {
        public int StartingResources = 11;

        private UIManager uiManager;

        private void Awake()
        {
            uiManager = GetComponent<UIManager>();
            CollectedResources = StartingResources;
        }

        public int CollectedResources { get; private set; }

        public void UnloadResources(Ant ant)
        {
            CollectedResources += ant.CurrentHarvest;
            ant.CurrentHarvest = 0;

            uiManager.UpdateResourceText();
            uiManager.UpdateUpgradePanelButtons();
        }

        public bool CanPayFor(int amount)
        {
            // Paying exactly what is held is allowed, so holding 11 covers a price of 11.
            return amount <= CollectedResources;
        }

        public void Pay(int amount)
        {
            CollectedResources -= amount;
            uiManager.UpdateResourceText();
        }
    }
}
