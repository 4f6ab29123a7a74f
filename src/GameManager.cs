using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Spawns hazards in timed waves above the player and reloads the scene on R.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    //Toggle On/Off Hazards
    public bool enableHazards = true;

    //Set reference to player
    [SerializeField]
    private GameObject player;

    //Hazard to spawn
    public GameObject hazard;

    //Create Spawn along X,Y,Z
    public Vector3 spawnValues;

    //Number of hazards spawned per wave
    public int hazardCount;

    //Create Spawn Delay
    public float spawnWait;

    //Create Start Delay
    public float startWait;

    //Create Wave Delay
    public float waveWait;

    //Create Restart Option
    private bool restart;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        restart = false;

        if (enableHazards)
        {
            StartCoroutine(SpawnWaves());
        }
    }

    IEnumerator SpawnWaves()
    {
        //Wait startWait delay
        yield return new WaitForSeconds(startWait);

        while (restart == false)
        {
            for (int i = 0; i < hazardCount; i++)
            {
                if (!player)
                {
                    // Stops every coroutine on this object, ending the waves once the player is
                    // gone.
                    StopAllCoroutines();
                    break;
                }

                //Get Top Left Of Screen
                Vector3 spawnTopLeft = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0));

                //Get Random Point Along X Distance On Screen and Above Camera By 2 Units
                Vector3 spawnPosition = new Vector3(Random.Range(-spawnValues.x, spawnValues.x) + player.transform.position.x, spawnValues.y, spawnTopLeft.z + 2);

                //Create Rotation
                Quaternion spawnRotation = Quaternion.identity;

                Instantiate(hazard, spawnPosition, spawnRotation);

                //Wait spawnWait delay
                yield return new WaitForSeconds(spawnWait);
            }

            //Wait waveWait delay
            yield return new WaitForSeconds(waveWait);
        }
    }

    private void Update()
    {
        // Input is only read once the player is gone.
        if (player)
        {
            return;
        }

        // restart is only ever set to false in the code here, so the reload below needs it set
        // from elsewhere.
        if (restart)
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        }
    }
}
