/*
 * Enables the post-processing behaviour at Start only when the active quality level index is 2.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
public class QualityController : MonoBehaviour {

  PostProcessingBehaviour postProcessingBehavior;

  void Awake() 
  {
    postProcessingBehavior = GetComponent<PostProcessingBehaviour>();
  }

  void Start() {
    postProcessingBehavior.enabled = QualitySettings.GetQualityLevel() == 2;
  }

}
