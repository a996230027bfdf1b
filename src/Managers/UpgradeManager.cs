/*
 * Sells one-time upgrades paid for with resources. Each Is...Available checker combines
 * ResourceManager.CanPayFor, the upgrade's own "not yet bought" flag and, for tiered or chained
 * upgrades, the flags of the upgrades that must come first. Each ...Upgrade method runs its
 * checker again, then pays, sets the flag and applies the effect. Stat upgrades change two things:
 * every ant alive now, through AntManager.GetAllAnts, and the WorkerProperties and
 * FighterProperties templates, so ants spawned later get the same gains. Each successful purchase
 * ends in AfterUpgrade, which refreshes the UI. Awake must run before any checker, since the
 * managers it fetches are used by all of them.
 */
using survivAnt.Behaviours;
using survivAnt.Units;
using UnityEngine;

namespace survivAnt.Managers
{
    /// <summary>
    /// Expects ResourceManager, AntManager and UIManager on the same GameObject; GetComponent in
    /// Awake returns null for a missing one, and the first checker or upgrade call that uses it
    /// then throws.
    /// </summary>
    public class UpgradeManager : MonoBehaviour
    {
        // Prices for each upgrade
        public int PriceGreenEnergy;

        /// <summary>
        /// The three Power of Nature tiers can only be bought in order, because the tier 2 and tier
        /// 3 checkers require the lower tiers' flags.
        /// </summary>
        public int PricePowerOfNature1;
        public int PricePowerOfNature2;
        public int PricePowerOfNature3;

        /// <summary>
        /// Like Power of Nature, these tiers are gated in order by the DefensiveMeasures flags in
        /// their checkers.
        /// </summary>
        public int PriceDeffensiveMeasures1;
        public int PriceDeffensiveMeasures2;
        public int PriceDeffensiveMeasures3;

        public int PriceHarderBetterFasterStronger;

        public int PriceGodSaveTheQueen;

        public int PriceHusaksChildren;

        // Queen Shouts
        // 3 shouts, X shouts, ultimate shout
        public int PriceShoutQueenStereoids;

        /// <summary>
        /// The shout checkers form a chain: Alkaloid Teeth has no prerequisite, Queen Stereoids
        /// needs it, Gas of Her Majesty needs Queen Stereoids, and Bloody Hell needs Gas of Her
        /// Majesty.
        /// </summary>
        public int PriceShoutAlkaloidTeeth;
        public int PriceShoutGasOfHerMajesty;
        public int PriceShoutBloodyHell;

        /// <summary>
        /// Only the matching upgrade method in this class sets a flag, and nothing here sets one
        /// back to false, so each upgrade can be bought at most once per instance.
        /// </summary>
        public bool GreenEnergyUsed { get; private set; }
        public bool PowerOfNature1Used { get; private set; }
        public bool PowerOfNature2Used { get; private set; }
        public bool PowerOfNature3Used { get; private set; }

        public bool DefensiveMeasures1Used { get; private set; }
        public bool DefensiveMeasures2Used { get; private set; }
        public bool DefensiveMeasures3Used { get; private set; }

        public bool HarderBetterFasterStrongerUsed { get; private set; }

        public bool GodSaveTheQueenUsed { get; private set; }
        public bool HusaksChildrenUsed { get; private set; }

        // Queens Shouts
        public bool ShoutQueenStereoidsPurchased { get; private set; }

        /// <summary>
        /// The shout purchase methods only pay and set these flags. They change no unit stats.
        /// </summary>
        public bool ShoutAlkaloidTeethPurchased { get; private set; }
        public bool ShoutGasOfHerMajestyPurchased { get; private set; }
        public bool ShoutBloodyHellPurchased { get; private set; }

        private AntManager antManager;
        private ResourceManager resourceManager;
        private UIManager uiManager;
        private AntHill antHill;

        private QueenShoutsManager shoutManager;

        public void Awake()
        {
            resourceManager = GetComponent<ResourceManager>();
            antManager = GetComponent<AntManager>();
            uiManager = GetComponent<UIManager>();

            // The hill is searched for in the whole scene, not on this GameObject. Only
            // GodSaveTheQueenUpgrade uses it.
            antHill = FindObjectOfType<AntHill>();
        }

        #region Checkers
        // Methods which checks if upgrade is available to user to avoid button spamming
        public bool IsGreenEnergyUpgradeAvailable()
        {
            // True only when the upgrade is both affordable and not yet bought. The purchase
            // method relies on this combined result.
            return resourceManager.CanPayFor(PriceGreenEnergy) && !GreenEnergyUsed;
        }

        public bool IsPowerOfNature1UpgradeAvailable()
        {
            return resourceManager.CanPayFor(PricePowerOfNature1) && !PowerOfNature1Used;
        }

        public bool IsPowerOfNature2UpgradeAvailable()
        {
            // Needs tier 1 bought. For example, with PowerOfNature1Used true and enough resources
            // this returns true, and it returns false again once PowerOfNature2Used is set.
            return resourceManager.CanPayFor(PricePowerOfNature2) && PowerOfNature1Used && !PowerOfNature2Used;
        }

        public bool IsPowerOfNature3UpgradeAvailable()
        {
            // Tier 3 needs both lower tiers, even though tier 2 could not have been bought without
            // tier 1.
            return resourceManager.CanPayFor(PricePowerOfNature3) && PowerOfNature1Used && PowerOfNature2Used && !PowerOfNature3Used;
        }

        public bool IsDeffensiveMeasures1UpgradeAvailable()
        {
            return resourceManager.CanPayFor(PriceDeffensiveMeasures1) && !DefensiveMeasures1Used;
        }

        public bool IsDeffensiveMeasures2UpgradeAvailable()
        {
            return resourceManager.CanPayFor(PriceDeffensiveMeasures2) &&
                    DefensiveMeasures1Used && !DefensiveMeasures2Used;
        }

        public bool IsDeffensiveMeasures3UpgradeAvailable()
        {
            return resourceManager.CanPayFor(PriceDeffensiveMeasures3) &&
                    DefensiveMeasures1Used && DefensiveMeasures2Used && !DefensiveMeasures3Used;
        }

        public bool IsHarderBetterFasterStrongerUpgradeAvailable()
        {
            return resourceManager.CanPayFor(PriceHarderBetterFasterStronger) && !HarderBetterFasterStrongerUsed;
        }

        public bool IsGodSaveTheQueenUpgradeAvailable()
        {
            return resourceManager.CanPayFor(PriceGodSaveTheQueen) && !GodSaveTheQueenUsed;
        }

        public bool IsHusaksChildrenUpgradeAvailable()
        {
            return resourceManager.CanPayFor(PriceHusaksChildren) && !HusaksChildrenUsed;
        }

        public bool IsShoutQueenStereoidsUpgradeAvailable()
        {
            // Second link in the shout chain: Alkaloid Teeth must already be purchased.
            return resourceManager.CanPayFor(PriceShoutQueenStereoids)
                    && !ShoutQueenStereoidsPurchased
                    && ShoutAlkaloidTeethPurchased;
        }

        public bool IsShoutAlkaloidTeethUpgradeAvailable()
        {
            // First link in the shout chain, so its only requirements are price and not owning it
            // yet.
            return resourceManager.CanPayFor(PriceShoutAlkaloidTeeth)
                    && !ShoutAlkaloidTeethPurchased;
        }

        public bool IsShoutGasOfHerMajestyUpgradeAvailable()
        {
            return resourceManager.CanPayFor(PriceShoutGasOfHerMajesty)
                    && !ShoutGasOfHerMajestyPurchased
                    && ShoutQueenStereoidsPurchased;
        }

        public bool IsShoutBloodyHellUpgradeAvailable()
        {
            return resourceManager.CanPayFor(PriceShoutBloodyHell)
                    && !ShoutBloodyHellPurchased
                    && ShoutGasOfHerMajestyPurchased;
        }
        #endregion

        #region Upgrade Methods
        public void GreenEnergyUpgrade()
        {
            // Running the checker again makes the call do nothing when resources are short or the
            // upgrade is owned, so a repeated button click pays only once.
            if (IsGreenEnergyUpgradeAvailable())
            {
                resourceManager.Pay(PriceGreenEnergy);
                GreenEnergyUsed = true;

                // Increase workers/fighthers properties
                antManager.WorkerProperties.Harvest *= 2;
                // The templates' Harvest is doubled, so a template value of 5 becomes 10 for ants
                // spawned afterwards. The flag blocks a second doubling.
                antManager.FighterProperties.Harvest *= 2;

                // Increase harvest of all current ants
                foreach (Ant ant in antManager.GetAllAnts())
                {
                    // Only the cap passed to Harvestable.HarvestResources grows; an ant's
                    // CurrentHarvest is left as it is.
                    ant.MaxHarvest *= 2;
                }

                AfterUpgrade();
            }
        }

        public void PowerOfNature1Upgrade()
        {
            if (IsPowerOfNature1UpgradeAvailable())
            {
                resourceManager.Pay(PricePowerOfNature1);
                PowerOfNature1Used = true;

                // Increase workers/fighthers properties
                foreach (Ant ant in antManager.GetAllAnts())
                {
                    // Workers gain 2 and fighters 2 + 1 = 3, the same as the template increases
                    // below. For example, a fighter at 4 attack goes to 7.
                    ant.Attack += 2;
                    if (ant.Type == AntTypes.Fighter)
                        ant.Attack += 1;
                }

                antManager.WorkerProperties.Attack += 2;
                antManager.FighterProperties.Attack += 3;

                AfterUpgrade();
            }
        }

        public void PowerOfNature2Upgrade()
        {
            if (IsPowerOfNature2UpgradeAvailable())
            {
                resourceManager.Pay(PricePowerOfNature2);
                PowerOfNature2Used = true;

                // Increase all ants attack for base+2
                foreach (Ant ant in antManager.GetAllAnts())
                {
                    // Tier 2 gives +2 to workers and +4 to fighters. Over all three tiers a worker
                    // template gains 6 attack and a fighter template 12.
                    ant.Attack += 2;
                    if (ant.Type == AntTypes.Fighter)
                        ant.Attack += 2;
                }

                antManager.WorkerProperties.Attack += 2;
                antManager.FighterProperties.Attack += 4;

                AfterUpgrade();
            }
        }

        public void PowerOfNature3Upgrade()
        {
            if (IsPowerOfNature3UpgradeAvailable())
            {
                resourceManager.Pay(PricePowerOfNature3);
                PowerOfNature3Used = true;

                // Increase all ants attack for base+2
                foreach (Ant ant in antManager.GetAllAnts())
                {
                    // Tier 3 gives +2 to workers and +5 to fighters, matching the template changes
                    // below.
                    ant.Attack += 2;
                    if (ant.Type == AntTypes.Fighter)
                        ant.Attack += 3;
                }

                antManager.WorkerProperties.Attack += 2;
                antManager.FighterProperties.Attack += 5;

                AfterUpgrade();
            }
        }

        public void DefensiveMeasures1Upgrade()
        {
            if (IsDeffensiveMeasures1UpgradeAvailable())
            {
                resourceManager.Pay(PriceDeffensiveMeasures1);
                DefensiveMeasures1Used = true;

                // Increase all ants defense for base+3
                foreach (Ant ant in antManager.GetAllAnts())
                {
                    // Defense rises equally for both ant types. Over the three tiers it totals 3 +
                    // 4 + 5 = 12.
                    ant.Defense += 3;
                }

                // Increase workers/fighthers properties
                antManager.WorkerProperties.Defense += 3;
                antManager.FighterProperties.Defense += 3;

                AfterUpgrade();
            }
        }

        public void DefensiveMeasures2Upgrade()
        {
            if (IsDeffensiveMeasures2UpgradeAvailable())
            {
                resourceManager.Pay(PriceDeffensiveMeasures2);
                DefensiveMeasures2Used = true;

                // Increase all ants defense for base+4
                foreach (Ant ant in antManager.GetAllAnts())
                {
                    ant.Defense += 4;
                }

                // Increase workers/fighthers properties
                antManager.WorkerProperties.Defense += 4;
                antManager.FighterProperties.Defense += 4;

                AfterUpgrade();
            }
        }

        public void DefensiveMeasures3Upgrade()
        {
            if (IsDeffensiveMeasures3UpgradeAvailable())
            {
                resourceManager.Pay(PriceDeffensiveMeasures3);
                DefensiveMeasures3Used = true;

                // Increase all ants defense for base+5
                foreach (Ant ant in antManager.GetAllAnts())
                {
                    ant.Defense += 5;
                }

                // Increase workers/fighthers properties
                antManager.WorkerProperties.Defense += 5;
                antManager.FighterProperties.Defense += 5;

                AfterUpgrade();
            }
        }

        public void HarderBetterFasterStrongerUpgrade()
        {
            if (IsHarderBetterFasterStrongerUpgradeAvailable())
            {
                resourceManager.Pay(PriceHarderBetterFasterStronger);
                HarderBetterFasterStrongerUsed = true;

                // Decrease attack cooldown for each ant
                // Increase speed for each ant
                foreach (Ant ant in antManager.GetAllAnts())
                {
                    // Cooldown shrinks by a quarter and speed grows by a quarter; for example, a
                    // cooldown of 2 becomes 1.5 and a speed of 4 becomes 5. Ant.Speed writes
                    // straight into the ant's NavMeshAgent.
                    ant.AttackCooldown *= 0.75f;
                    ant.Speed *= 1.25f;
                }

                // Change Worker properties
                antManager.WorkerProperties.AttackCooldown *= 0.75f;
                antManager.FighterProperties.AttackCooldown *= 0.75f;

                antManager.WorkerProperties.Speed *= 1.25f;
                antManager.FighterProperties.Speed *= 1.25f;

                AfterUpgrade();
            }
        }

        public void GodSaveTheQueenUpgrade()
        {
            if (IsGodSaveTheQueenUpgradeAvailable())
            {
                resourceManager.Pay(PriceGodSaveTheQueen);
                GodSaveTheQueenUsed = true;

                // Spawn rate increased, Queen Chamber defense and health doubled
                antManager.SpawnRate++;

                // Acts on the hill's Fightable, which AntHill fills from its own fields in Start.
                // Doubling the current Health means a damaged hill at 60 goes to 120, and
                // AntHill's stored maxHealth is left as it is.
                antHill.Fightable.Defense *= 2;
                antHill.Fightable.Health *= 2;

                AfterUpgrade();
            }
        }

        public void HusaksChildrenUpgrade()
        {
            if (IsHusaksChildrenUpgradeAvailable())
            {
                resourceManager.Pay(PriceHusaksChildren);
                // Stacks with GodSaveTheQueenUpgrade: both add to antManager.SpawnRate (+1 and
                // +3), so buying both raises it by 4.
                HusaksChildrenUsed = true;

                // Increase number of spawned ants
                antManager.SpawnRate += 3;

                AfterUpgrade();
            }
        }

        public void ShoutAlkaloidTeethUpgrade()
        {
            if (IsShoutAlkaloidTeethUpgradeAvailable())
            {
                resourceManager.Pay(PriceShoutAlkaloidTeeth);
                // Unlike the stat upgrades, this only records the purchase before refreshing the
                // UI.
                ShoutAlkaloidTeethPurchased = true;

                AfterUpgrade();
            }
        }

        public void ShoutQueenStereoidsUpgrade()
        {
            if (IsShoutQueenStereoidsUpgradeAvailable())
            {
                resourceManager.Pay(PriceShoutQueenStereoids);
                ShoutQueenStereoidsPurchased = true;

                AfterUpgrade();
            }
        }

        public void ShoutGasOfHerMajestyUpgrade()
        {
            if (IsShoutGasOfHerMajestyUpgradeAvailable())
            {
                resourceManager.Pay(PriceShoutGasOfHerMajesty);
                ShoutGasOfHerMajestyPurchased = true;

                AfterUpgrade();
            }
        }

        public void ShoutBloodyHellUpgrade()
        {
            if (IsShoutBloodyHellUpgradeAvailable())
            {
                resourceManager.Pay(PriceShoutBloodyHell);
                ShoutBloodyHellPurchased = true;

                AfterUpgrade();
            }
        }
        #endregion

        /// <summary>
        /// Called only after a successful purchase, so a rejected click leaves the shouts menu,
        /// resource text and upgrade buttons unchanged.
        /// </summary>
        private void AfterUpgrade()
        {
            uiManager.UpdateShoutsMenu();
            uiManager.UpdateResourceText();
            uiManager.UpdateUpgradePanelButtons();
        }
    }
}
