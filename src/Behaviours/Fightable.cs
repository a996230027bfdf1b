/*
 * Holds a unit's combat stats and runs its fight loop as a coroutine. Once per AttackCooldown,
 * ApproachingAndFighting damages the target when close and otherwise walks toward it. Damage is
 * reduced by the receiver's Defense. A hit that would bring health to zero or below stops the
 * attacker's fight and calls Die on the receiver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using survivAnt.Units;
using survivAnt.Behaviours;
using survivAnt.Managers;
using UnityEngine.AI;

namespace survivAnt.Behaviours
{
  public class Fightable : MonoBehaviour
  {

    public float Health {get; set;}
    public int Defense {get; set;}
    public int Attack {get; set;}
    public float AttackCooldown {get; set;}
    public IUnit Unit {get; set;}
    public Coroutine Coroutine {get;set;}
    /// <summary>
    /// The AI states read this flag to avoid starting a second loop. Nothing in this class sets it.
    /// </summary>
    public bool CoroutineRunning = false;

    private NavMeshAgent navMeshAgent;

    // Use this for initialization
    void Start()
    {
      navMeshAgent = GetComponent<NavMeshAgent>();
    }

    public IEnumerator ApproachingAndFighting(Fightable other)
    {
      // The loop ends once the target is destroyed or disabled, checked once per cooldown.
      while(other != null && other.enabled) 
      {
        if(IsClose(other)) 
        {
          Unit.StopWalkingAnimation();
          Unit.StartFightingAnimation();

          other.ReceiveDamage(this);

          if(navMeshAgent != null && navMeshAgent.isActiveAndEnabled) navMeshAgent.ResetPath();
        } 
        else 
        {
          Approach(other);
        }

        yield return new WaitForSeconds(AttackCooldown);
      }
     
    }

    // approach other if not close to it 
    private void Approach(Fightable other) {
      if(Unit.IsMoveable()) 
      {
        Unit.StopFightingAnimation();
        Unit.StartWalkingAnimation();

        if(navMeshAgent != null && navMeshAgent.isActiveAndEnabled) {
          // When both sides can move, each heads for the midpoint so they meet. A fixed target is
          // approached with up to 1 unit of random offset on x and z.
          if(other.Unit.IsMoveable()) {
           // aprroach in middle when both are enemies
           navMeshAgent.SetDestination(Vector3.Lerp(transform.position, other.transform.position, 0.5f));
          }
          else 
          {
            // approach a little random to avoid getting stuck on others 
            navMeshAgent.SetDestination(other.transform.position + new Vector3((Random.Range(-1.0f,1.0f)), 0, (Random.Range(-1.0f,1.0f))));
          }
        }
      }
    }

    // use rpg formula to compute damage
    private void ReceiveDamage(Fightable other)
    {
      // For example, with Attack 10 and Defense 5: 0.06*5 = 0.3, the reduction is 0.3/1.3 ≈ 0.23,
      // and damage ≈ 7.69. Defense 0 takes the full Attack.
      float damage = other.Attack * (1 - 0.06f * Defense/(1+ 0.06f * Defense));

      // A hit equal to or above Health kills, and health is set to 0 rather than going negative.
      if(damage < Health) {
        Health -= damage;
        Unit.UpdateUI();
      } else {
        Health = 0;
        other.Unit.StopApproachingAndFighting();
        Unit.Die();
      }
    }

    // compute distance between objects
    private bool IsClose(Fightable other) 
    {
      if(other.CompareTag("AntHill")) 
      {
        return Vector3.Distance(transform.position, other.transform.position) < other.GetComponent<AntHill>().GetComponent<SphereCollider>().radius + 2;
      } 
      else if (other.name == "GiantAnteater(Clone)" || name == "GiantAnteater(Clone)" && (other.CompareTag("Ant") || other.CompareTag("AntHill")))
      {
        return Vector3.Distance(transform.position, other.transform.position) < 15;
      }
      else 
      {
        return Vector3.Distance(transform.position, other.transform.position) < 4;
      }
    }
  }
}
