/*
 * A resource node that tracks its remaining units, shows the count in a UI Text and switches
 * between three stage objects as it depletes. A request smaller than what is left is subtracted in
 * full. Otherwise only the remainder is returned and the node is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace survivAnt.Behaviours
{
  public class Harvestable : MonoBehaviour, System.IEquatable<Harvestable>
  {
    public int ResourcesRemaining;
    public UnityEngine.UI.Text RemainingText;
    public GameObject Stage1;
    public GameObject Stage2;
    public GameObject Stage3;

    private float resourcesMax;

    void Start() 
    {
      // Stored as a float so the fill fraction below is not integer division.
      resourcesMax = ResourcesRemaining;
      RemainingText.text = ResourcesRemaining.ToString();

      if(Stage1 != null && Stage2 != null && Stage3 != null) {
        Stage1.SetActive(true);
        Stage2.SetActive(false);
        Stage3.SetActive(false);
      }
    }

    public int HarvestResources(int amountToHarvest)
    {
      if (amountToHarvest < this.ResourcesRemaining)
      {
        this.ResourcesRemaining -= amountToHarvest;

        if(Stage1 != null && Stage2 != null && Stage3 != null) {
          float value = ResourcesRemaining / resourcesMax;
          // For example, with a max of 90: 50 left gives 0.56, stage 2; 20 left gives 0.22, stage
          // 3. A fraction of 0.66 or above, or exactly 0.33, leaves the stages unchanged.
          if(value < 0.66 && value > 0.33) {
            Stage1.SetActive(false);
            Stage2.SetActive(true);
            Stage3.SetActive(false);
          } else if(value < 0.33) {
            Stage1.SetActive(false);
            Stage2.SetActive(false);
            Stage3.SetActive(true);
          }
        }



        RemainingText.text = ResourcesRemaining.ToString();

        return amountToHarvest;
      }
      else
      {
        // Here the request is at least the remainder, so Clamp yields the remainder. For example,
        // asking 10 of 4 yields 4.
        var resourceFound = Mathf.Clamp(amountToHarvest, 0, this.ResourcesRemaining);
        this.ResourcesRemaining = 0;
        Destroy(this.gameObject);
        return resourceFound;
      }
    }

    public bool HasRemainingResources()
    {
      return this.ResourcesRemaining > 0;
    }

    public bool Equals(Harvestable other)
    {
      // Equality is by position, so co-located nodes count as the same node.
      return (this.transform.position == other.transform.position);
    }
  }
}
