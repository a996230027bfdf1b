/*
 * Lets the player place paid pheromones on the terrain. Start makes an inactive preview copy of
 * the prefab. While placement is on, Update moves the preview to the point under the mouse. While
 * the left button is held over Terrain, PlaceAtPosition pays PheromonePrice, spawns a real
 * pheromone there and ends placement.
 */
using survivAnt.Behaviours.Destroy;
using UnityEngine;

namespace survivAnt.Managers
{
    public class PheromoneManager : MonoBehaviour
    {
        public int PheromonePrice = 1;
        public Material PheromoneMaterial;
        public GameObject PheromonePrefab;
        public bool PlacingPheromone = false;
        public LayerMask RaycastLayers;

        private GameObject pheromoneToPlace;
        private ResourceManager resourceManager;

        private void Awake()
        {
            resourceManager = GetComponent<ResourceManager>();
        }

        private void Start()
        {
            pheromoneToPlace = Instantiate(PheromonePrefab);

            var sphereCollider = pheromoneToPlace.GetComponentInChildren<SphereCollider>();
            // The preview's collider and timed destroy are turned off, so the preview neither acts
            // as a pheromone nor disappears, and raycasts pass through it.
            sphereCollider.enabled = false;

            pheromoneToPlace.GetComponent<DestroyAfterTime>().enabled = false;

            pheromoneToPlace.SetActive(false);
        }

        private void Update()
        {
            if (pheromoneToPlace.activeSelf)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out var hit, Mathf.Infinity, RaycastLayers.value))
                {
                    if (Input.GetMouseButton(0) && pheromoneToPlace.activeSelf &&
                        hit.collider.CompareTag("Terrain"))
                    {
                        PlaceAtPosition(hit);
                    }

                    pheromoneToPlace.transform.position = new Vector3(hit.point.x, 20, hit.point.z);
                }
            }
        }

        public void PlacePheromoneButtonClicked()
        {
            PlacingPheromone = true;
            pheromoneToPlace.SetActive(true);
        }


        public void SwitchPlacingPheromone(bool place)
        {
            PlacingPheromone = place;
            pheromoneToPlace.SetActive(place);
        }

        public void PlaceAtPosition(RaycastHit hit)
        {
            // If the price can't be paid, placement stays on and is retried each frame while the
            // button is held.
            if (resourceManager.CanPayFor(PheromonePrice))
            {
                resourceManager.Pay(PheromonePrice);
                GameObject pheromone = Instantiate(PheromonePrefab,
                    new Vector3(hit.point.x, 20, hit.point.z), Quaternion.AngleAxis(90, Vector3.right));

                // Each pheromone gets its own material instance, so changes to it don't reach the
                // shared PheromoneMaterial.
                pheromone.GetComponent<Pheromone>().ProjectorMaterial = new Material(PheromoneMaterial);
                pheromone.GetComponent<Pheromone>().EnableFade = true;

                var sphereCollider = pheromone.GetComponentInChildren<SphereCollider>();
                // The object sits at height 20 and is rotated so its local z axis points down, so
                // a local z offset of 20 puts the collider at world height 0.
                sphereCollider.center = new Vector3(0, 0, 20);

                PlacingPheromone = false;
                pheromoneToPlace.SetActive(false);
            }
        }
    }
}
