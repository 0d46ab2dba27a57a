/*
 * Builds a climbing level out of stacked pairs of side walls, with parallax clouds, background
 * waves, optional TNT barrels, gates or a telpher, wall obstacles and finally a finish platform.
 * wallPositionY is the shared height cursor: each WallSpawn places a pair at it and then raises it
 * by 10.75, and CreatePlatformEnding reads it, so the finish lands above the last pair only when
 * it is called after the wall calls. Which extras a pair gets depends on GameController's current
 * level. DeleteEnvironment destroys everything under the containers, rewinds the cursors and ids,
 * and asks GameController to build the platforms again.
 */
using DG.Tweening;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public Transform wallContainer;
    public Transform cloudContainer;
    public Transform topPlatformContainer;
    public Transform barrelContainer;
    public Transform diggerContainer;

    public GameObject groundPlatform;
    public Sprite[] cloudSprites;
    public GameObject cloudPrefab;

    public Sprite[] waveSprites;
    public GameObject wavePrefab;

    public GameObject[] wallPrefabs;
    public GameObject wallStartPrefab;
    public GameObject wallEndPrefab;
    public GameObject[] obstacleRockPrefabs;

    public GameObject tntBarrelPrefab;
    public GameObject gatePrefab;
    public GameObject telpherPrefab;
    public GameObject trainPrefab;
    public GameObject finishLinePrefab;

    public float wallPositionX = 3f;
    public float wallPositionY = 3.3f;
    private int barrelPositionIndex = 10;
    private int cloudCount;
    private int waveCount;
    private int tntBarrelCount;
    private int cloudPositionIndex;
    private int wavePositionIndex;
    private int selectedCloudId;
    private int selectedWaveId;
    private int selectedWallId;

    private int cloudId = 1;
    private int waveId = 1;
    private int wallId = 1;
    private int barrelId = 1;

    private bool barrelCreatedPrev;

    public void CloudSpawn()
    {
        // Adds seven clouds per call, each 2 units above the last. cloudPositionIndex is not reset
        // here, so a second call continues above the first batch. For example, clouds at y 0 to
        // 12, then the next call starts at 14.
        while (cloudCount < 7)
        {
            Vector3 spawnVector = new Vector3(LeftOrRight(), cloudPositionIndex, 0);
            GameObject cloud = Instantiate(cloudPrefab, spawnVector, transform.rotation, cloudContainer);
            cloud.GetComponent<SpriteRenderer>().sprite = cloudSprites[GenerateRandomId(cloudSprites.Length, true)];
            // The argument passed to the parallax coroutine grows with the cloud's place in the
            // batch and is always zero for the first cloud.
            cloud.GetComponent<CloudController>().StartCoroutine("ParalaxRoutine", Random.Range(0.01f, 0.05f) * cloudCount);
            cloud.name = "Cloud " + cloudId;
            cloudId++;
            cloudPositionIndex += 2;
            cloudCount++;
        }
        cloudCount = 0;
    }
    public void WaveSpawn()
    {
        // Adds four waves 4 units apart, starting where the previous call stopped. They are
        // parented to cloudContainer, so the cloud loop in DeleteEnvironment removes them too.
        while (waveCount < 4)
        {
            Vector3 spawnVector = new Vector3(0, wavePositionIndex, 0);
            GameObject wave = Instantiate(wavePrefab, spawnVector, transform.rotation, cloudContainer);
            wave.GetComponent<SpriteRenderer>().sprite = waveSprites[GenerateRandomId(waveSprites.Length, false)];
            wave.name = "Wave " + waveId;
            waveId++;
            wavePositionIndex += 4;
            waveCount++;
        }
        waveCount = 0;
    }
    private float LeftOrRight()
    {
        // Range(1, 101) yields 1 to 100, so 49 of 100 values go left and 51 go right.
        if (Random.Range(1, 101) < 50)
        {
            return -2;
        }
        else
        {
            return 2;
        }
    }
    private int GenerateRandomId(int length, bool cloud)
    {
        // Redraws until the index differs from the previous pick, so two clouds or waves in a row
        // never share a sprite. The stored pick starts at 0, so the very first cloud and wave
        // never use index 0.
        if (cloud)
        {
            int formerCloudId = selectedCloudId;
            while (selectedCloudId == formerCloudId)
            {
                selectedCloudId = Random.Range(0, length);
            }
            return selectedCloudId;
        }
        else
        {
            int formerWaveId = selectedWaveId;
            while (selectedWaveId == formerWaveId)
            {
                selectedWaveId = Random.Range(0, length);
            }
            return selectedWaveId;
        }
    }
    private int GenerateWallId()
    {
        // Picks any wall prefab, and repeats are allowed.
        selectedWallId = Random.Range(0, wallPrefabs.Length);
        return selectedWallId;

    }

    public void WallSpawn()
    {
        // Only wallId 1 takes the start-wall branch, and every later call builds random wall
        // pairs.
        if (wallId > 1)
        {
            // The left wall is turned half a turn about z. The start walls below are instead
            // turned about y.
            GameObject leftWall = Instantiate(wallPrefabs[GenerateWallId()], new Vector3(-wallPositionX, wallPositionY, 0),
                new Quaternion(0, 0, 180, 0), wallContainer);

            GameObject rightWall = Instantiate(wallPrefabs[GenerateWallId()], new Vector3(wallPositionX, wallPositionY, 0),
                new Quaternion(0, 0, 0, 0), wallContainer);

            leftWall.name = "LeftWall " + wallId;
            rightWall.name = "RightWall " + wallId;

            if (GameController.ins.dataController.currentLevel > 6)
            {
                // From level 7 on, each pair has roughly an even chance of a barrel, but
                // barrelCreatedPrev stops two pairs in a row from both getting one. The loop
                // places exactly one barrel.
                if (BarrelChanceFactor() && !barrelCreatedPrev)
                {
                    barrelCreatedPrev = true;
                    while (tntBarrelCount < 1)
                    {
                        // Uses the cursor before it is raised below. For example, the first random
                        // pair sits at 14.05, so its barrel falls between 12.05 and 17.05.
                        Vector3 spawnVector = new Vector3(0, Random.Range(wallPositionY - 2, wallPositionY + 3), 0);
                        GameObject tntBarrel = Instantiate(tntBarrelPrefab, spawnVector, transform.rotation, barrelContainer);
                        tntBarrel.name = "Barrel " + barrelId;
                        tntBarrel.transform.GetComponent<Barrel>().StartBarrelMovement();
                        barrelId++;
                        tntBarrelCount++;
                    }
                    tntBarrelCount = 0;
                }
                else
                {
                    // Clearing the flag on any pair without a barrel lets the next pair roll
                    // again.
                    barrelCreatedPrev = false;
                }
            }

            // Successive pairs sit at 3.3, 14.05, 24.8 and so on.
            wallPositionY += 10.75f;
            wallId++;

            // TelpherCreateChance is rolled before the level check, so its log line appears at
            // every level. Levels 2 and 3 always get gates, higher levels get a telpher 30% of the
            // time and gates otherwise, and level 1 gets neither.
            if (TelpherCreateChance() && GameController.ins.dataController.currentLevel > 3)
            {
                leftWall.GetComponent<GateSpawner>().CreateTelpher();
            }
            else
                if (GameController.ins.dataController.currentLevel > 1)
            {
                leftWall.GetComponent<GateSpawner>().CreateGate();
                rightWall.GetComponent<GateSpawner>().CreateGate();
            }

            // From level 6 on, obstacles are added to both walls on top of the gate or telpher.
            if (GameController.ins.dataController.currentLevel > 5)
            {
                leftWall.GetComponent<GateSpawner>().ObstacleWallSpawn();
                rightWall.GetComponent<GateSpawner>().ObstacleWallSpawn();
            }

        }
        else
        {
            GameObject leftWall = Instantiate(wallStartPrefab, new Vector3(-wallPositionX, wallPositionY, 0),
                new Quaternion(0, 180, 0, 0), wallContainer);

            GameObject rightWall = Instantiate(wallStartPrefab, new Vector3(wallPositionX, wallPositionY, 0),
                new Quaternion(0, 0, 0, 0), wallContainer);

            leftWall.name = "LeftWall " + wallId;
            rightWall.name = "RightWall " + wallId;
            wallPositionY += 10.75f;

            if (wallId == 1)
            {
                Debug.Log("FirstWall Empty");
            }
            else
            {
                if (TelpherCreateChance())
                {
                    leftWall.GetComponent<GateSpawner>().CreateTelpher();
                }
                else
                {
                    leftWall.GetComponent<GateSpawner>().CreateGate();
                    rightWall.GetComponent<GateSpawner>().CreateGate();
                }
            }
            wallId++;
        }
    }
    private bool TelpherCreateChance()
    {
        // Range(0, 100) yields 0 to 99, so 30 of 100 values create a telpher.
        if (Random.Range(0, 100) < 30)
        {
            Debug.Log("Create Telpher");
            return true;

        }
        Debug.Log("There is no Telpher in this wall");
        return false;
    }
    private bool BarrelChanceFactor()
    {
        // 0 to 100 gives 101 values, so 50 of them succeed, a little under half.
        if (Random.Range(0, 101) < 50)
        {
            return true;
        }
        return false;
    }
    public void CreatePlatformEnding()
    {
        // The completion height and the finish line both use the truncated cursor plus 6. For
        // example, a cursor of 35.55 puts both at 41, with the end pieces at 40.55.
        GameController.ins.levelCompletePositionY = (int)wallPositionY + 6;
        Instantiate(wallEndPrefab, new Vector3(-3.5f, wallPositionY + 5, 0),
                new Quaternion(0, 180, 0, 0), topPlatformContainer);

        Instantiate(wallEndPrefab, new Vector3(3.5f, wallPositionY + 5, 0),
                new Quaternion(0, 0, 0, 0), topPlatformContainer);

        Instantiate(finishLinePrefab, new Vector3(0, (int)wallPositionY + 6, 0),
                new Quaternion(0, 0, 0, 0), topPlatformContainer);
    }

    public void DeleteEnvironment()
    {
        foreach (Transform wall in wallContainer.transform)
        {
            Destroy(wall.gameObject);
        }
        foreach (Transform topPlatform in topPlatformContainer.transform)
        {
            Destroy(topPlatform.gameObject);
        }
        foreach (Transform cloud in cloudContainer.transform)
        {
            Destroy(cloud.gameObject);
        }
        foreach (Transform barrel in barrelContainer.transform)
        {
            Destroy(barrel.gameObject);
        }

        // Resets to the literal 3.3 rather than any inspector value. The selected sprite ids are
        // kept, so the no-repeat rule carries over into the rebuilt level.
        wallPositionY = 3.3f;
        wallId = 1;
        waveId = 1;
        cloudId = 1;
        barrelId = 1;
        cloudPositionIndex = 0;
        wavePositionIndex = 0;
        barrelPositionIndex = 0;
        GameController.ins.CreatePlatforms();
    }
}
