using UnityEngine;
using survivAnt.Managers;

/// <summary>
/// Shows child canvases and faces them toward the main camera only while the camera is below height
/// 80 and no panel is open.
/// </summary>
public class LookAtCamera : MonoBehaviour
{

    private UIManager uiManager;


    void Start()
    {

        // Update assumes a UIManager exists in the scene.
        uiManager = FindObjectOfType<UIManager>();
    }

    void Update()
    {
        Vector3 camPos = Camera.main.transform.position;

        
        if (camPos.y < 80 && uiManager.CurrentPanel == null)
        {
            foreach (var canvas in gameObject.GetComponentsInChildren<Canvas>())
            {
                canvas.enabled = true;
            }

            //if camera is close enough, rotate sprite to always look to viewer
            //signal is flipped, so turn it first by 180 deg
            Vector3 targetPosition = camPos - transform.position;
            targetPosition.y = 0;
            targetPosition.z = 0;

            // Zeroing y and z leaves only the x offset, so this looks at a point level with the
            // camera along x.
            transform.LookAt(camPos - targetPosition);
            // The sprite faces away after LookAt, so it is turned 180 degrees.
            transform.Rotate(0.0f, 180f, 0.0f);
        }
        else
        {
            foreach (var canvas in gameObject.GetComponentsInChildren<Canvas>())
            {
                // Only harvest icons stay visible when far away, and even they hide while a panel
                // is open.
                canvas.enabled = canvas.CompareTag("HarvestIcon") && uiManager.CurrentPanel == null;

            }
        }
    }
}
