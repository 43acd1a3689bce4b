/*
 * Builds and recycles the track of blocks for one chosen map. Initilize(1–6) instantiates each
 * OriginalItem prefab count times into a hidden pool, spawnObj, and shuffles it. It then starts a
 * startup phase in which Update drops blocks one at a time from animateY to y = 0, each placed
 * offsetZ further along currentZ, until firstSpawnCount blocks are laid. During BeginToPlay, each
 * block-tagged collider entering this object's trigger is parked at globalPosition and hidden, and
 * the next pooled block is moved to the front of the track with its coins, walls and bonuses
 * rolled again. ResetSpawn destroys the pool and restores the counters so Initilize can run again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SpawnController : MonoBehaviour
{
    
    [Header("StartBlock")]
    public Transform startBlock;
    public Color startColor;

    [Header("Settings")]
    public Vector3 globalPosition;
    /// <summary>
    /// Distance between consecutive blocks along z.
    /// </summary>
    public float offsetZ;
    /// <summary>
    /// z at which the next block lands; each placement advances it by offsetZ, and ResetSpawn
    /// restores it from tempCurrentZ.
    /// </summary>
    public float currentZ;
   
    [Header("OriginalObjects")]
    public List<OriginalItem> original = new List<OriginalItem>();
    public List<OriginalItem> original2 = new List<OriginalItem>();
    public List<OriginalItem> original3 = new List<OriginalItem>();
    public List<OriginalItem> original4 = new List<OriginalItem>();
    public List<OriginalItem> original5 = new List<OriginalItem>();
    public List<OriginalItem> original6 = new List<OriginalItem>();

    [Header("Animate")]
    public float animateY = 1;
    public float speedAnim = 10;

    [Header("Audio")]
    public AudioSource gameBlock;

    List<Transform> bonuses = new List<Transform>();
    List<Transform> spawnObj = new List<Transform>();
    Transform nextObject;


    /// <summary>
    /// True during the startup phase, set by InitilizeFirstSpawn.
    /// </summary>
    bool yesFirstSpawn;
    /// <summary>
    /// Number of non-jump blocks laid during startup.
    /// </summary>
    public int firstSpawnCount = 2;
    int currentFirstSpawnCount;
    /// <summary>
    /// Position in spawnObj during startup; jump blocks advance it without counting toward
    /// firstSpawnCount.
    /// </summary>
    int currentFirstSpawnIndex;

    /// <summary>
    /// Ring index into spawnObj for recycling, wrapping to 0 when it reaches Count.
    /// </summary>
    int generateCount;

    /// <summary>
    /// True while nextObject is falling; the startup phase waits for it to clear, so blocks land
    /// one after another.
    /// </summary>
    bool yesAnim;
    Vector3 targetAnimPos;

    float tempCurrentZ;

    public float armorSpawnTime = 15;
    /// <summary>
    /// GameController.currentTime after which the next armor may be shown.
    /// </summary>
    float currentArmorSpawnTime;

    public float magnetSpawnTime = 20; // MAGNET
    /// <summary>
    /// Starts at the default 0, and ResetSpawn sets it to 0 again, so the first magnet can appear
    /// at once.
    /// </summary>
    float currentMagnetSpawnTime;

    bool bonus; // BONUS +
    int bonusVal;

    GameController gameControl;

    AudioSource temp;
    float tempPitch;

    bool jumpBlockSpawn;
    Coroutine spawnRoutine;

    void Start()
    {
        temp = gameBlock;
        tempPitch = temp.pitch;

        currentArmorSpawnTime = armorSpawnTime;
        tempCurrentZ = currentZ;

        gameControl = this.GetComponent<GameController>();


        // Saved so ResetSpawn can undo the recolouring done in InstanceOriginalObjects.
        startColor = startBlock.GetComponent<MeshRenderer>().material.color;
    }

    /// <summary>
    /// Moves nextObject toward targetAnimPos at speedAnim units per second; MoveTowards never
    /// overshoots, so the exact equality check is reached.
    /// </summary>
    void AnimateSpawnBlock(bool first)
    {
        if (yesAnim)
        {

            // With animateY 1 and speedAnim 10 the drop takes about 0.1 seconds.
            nextObject.position = Vector3.MoveTowards(nextObject.position, targetAnimPos, Time.deltaTime * speedAnim);

            if (nextObject.position == targetAnimPos)
            {
                yesAnim = false;
            }
        }
    }

    /// <summary>
    /// Runs every frame but only takes a new block once the previous one has landed.
    /// </summary>
    void AnimateFirstSpawnBlocks()
    {
        
        if (!yesAnim)
        {
            if (yesFirstSpawn)
            {

                nextObject = spawnObj[currentFirstSpawnIndex];

                gameBlock.Play();
                // Pitch rises 0.3 per startup block for a climbing tone; ResetSpawn sets it back
                // to 1.
                gameBlock.pitch += 0.3f;

                // A jump block is skipped during startup: the index moves on but the count does
                // not, and the block stays hidden.
                if (nextObject.gameObject.tag == "jumpBlock")
                {
                    currentFirstSpawnIndex++;
                }
                else
                {
                    nextObject.gameObject.SetActive(true);

                    nextObject.position = new Vector3(nextObject.position.x, animateY, currentZ);
                    targetAnimPos = new Vector3(nextObject.position.x, 0, nextObject.position.z);

                    currentZ += offsetZ;

                    currentFirstSpawnIndex ++;

                    currentFirstSpawnCount++;

                    // Both branches animate the block just placed; the first branch also ends the
                    // startup phase.
                    if (currentFirstSpawnCount == firstSpawnCount)
                    {
                        yesFirstSpawn = false;
                        StartAnimateSpawnBlock();
                    }
                    else
                    {
                        StartAnimateSpawnBlock();
                    }
                }

                
                
            }
        }
    }
    void StartAnimateSpawnBlock()
    {
        yesAnim = true;
    }

    /// <summary>
    /// Moving the current block first lets AnimateFirstSpawnBlocks take the next one in the same
    /// frame it lands.
    /// </summary>
    void Update()
    {
        AnimateSpawnBlock(yesFirstSpawn);

        AnimateFirstSpawnBlocks();
    }


    /// <summary>
    /// Rolls one Random.value per child: coins show above 0.5 (50%), small walls above 0.15 (85%),
    /// big walls above 0.3 (70%) once currentTime passes 7. Armor and magnet show at once when
    /// their timers have passed. A child whose branch doesn't apply keeps its current active state,
    /// including one turned on during an earlier use of the block.
    /// </summary>
    void SpawnPartsV2(Transform t ) {
        
            for (int j = 0; j < t.childCount; j++)
            {
                Transform block = t.GetChild(j).transform;

                float rand = UnityEngine.Random.value;

                if (block.gameObject.tag == "cubeCoin")
                { // SPAWN COINS
                    if (rand > 0.5f)
                    {
                        block.gameObject.SetActive(true);
                    }
                    else
                    {
                        block.gameObject.SetActive(false);
                    }
                }
                else if (block.tag == "wall")
                { // SPAWN MINI WALL
                    if (rand > 0.15f)
                    {
                        block.gameObject.SetActive(true);
                    }
                    else
                    {
                        block.gameObject.SetActive(false);
                    }
                }
                else if (GameController.currentTime > 7 && block.tag == "bigWall")
                { // BIG WALL
                    if (rand > 0.3f)
                    {
                        block.gameObject.SetActive(true);
                    }
                    else
                    {
                        block.gameObject.SetActive(false);
                    }

                }
                else if (GameController.currentTime > currentArmorSpawnTime && block.tag == "Armor")
                { // ARMOR

                    block.gameObject.SetActive(true);
                    // With armorSpawnTime 15, an armor shown at currentTime 16.2 means the next
                    // may appear only after 31.2.
                    currentArmorSpawnTime = GameController.currentTime + armorSpawnTime;

                }
                else if (GameController.currentTime > currentMagnetSpawnTime && block.tag == "Magnet")
                {
                    block.gameObject.SetActive(true);
                    currentMagnetSpawnTime = GameController.currentTime + magnetSpawnTime;
                }

            }
 
    }

    /// <summary>
    /// Turns on every child of the last child of t.
    /// </summary>
    void SpawnParts(Transform t) {

        
        Transform block = t.GetChild(t.childCount - 1).transform;

        for (int j = 0; j < block.childCount; j++)
        {
            
            block.GetChild(j).gameObject.SetActive(true);
            

        }
    }


    /// <summary>
    /// Any block-tagged object reaching this trigger is recycled, but only in BeginToPlay mode.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        
        if (other.gameObject.tag == "gameBlock" || other.gameObject.tag == "smallBlock" || other.gameObject.tag == "jumpBlock")
        {
           

            if (gameControl.gameMod == GameMode.BeginToPlay)
            {
                temp = gameBlock;

                // Takes the slot at generateCount and swaps it back one place. With [A,B,C] it
                // picks A, then B leaving [B,A,C], then C leaving [B,C,A], then wraps and picks B.
                nextObject = spawnObj[generateCount];

                if (generateCount - 1 >= 0)
                {
                    spawnObj[generateCount] = spawnObj[generateCount - 1];
                    spawnObj[generateCount - 1] = nextObject;
                }

                generateCount++;

                if (generateCount == spawnObj.Count)
                {
                    generateCount = 0;
                }



                // The block just passed is parked and hidden so the pool can hand it out again.
                other.gameObject.transform.position = globalPosition;
                other.gameObject.SetActive(false);

                nextObject.gameObject.SetActive(true);

                nextObject.position = new Vector3(nextObject.position.x, animateY, currentZ);

                SpawnPartsV2(nextObject);

                // Only y changes during the drop; x and z stay where the block was placed.
                targetAnimPos = new Vector3(nextObject.position.x, 0, nextObject.position.z);

                currentZ += offsetZ;

                StartAnimateSpawnBlock();
            }
        }
    }


    void InitilizeFirstSpawn()
    {
        yesFirstSpawn = true;
    }

    /// <summary>
    /// Fills the pool from one map's prefab list, numbering objects from 0 in the order created and
    /// putting each on layer 8. A coin child at index 0 is shown, one above index 1 is hidden, and
    /// one at index 1 is left as the prefab has it. Walls, big walls, bonusPlus, armor and magnet
    /// children are hidden. Every object is hidden, added, and the whole pool shuffled at the end.
    /// </summary>
    void InstanceOriginalObjects(List<OriginalItem> lst)
    {
        bool a = false;
        int cou = 0;
        foreach (var i in lst)
        {
            for (int j = 0; j < i.count; j++)
            {
                GameObject obj = Instantiate(i.g, globalPosition, i.g.transform.rotation);
                obj.name = cou.ToString();
                obj.layer = 8;

                for (int l = 0; l < obj.transform.childCount; l++)
                {

                    
                    
                    // a makes only the first "ground" child found in the whole list recolour the
                    // start block.
                    if (!a && obj.transform.GetChild(l).name == "ground")
                    {
                        startBlock.GetComponent<MeshRenderer>().material.color = obj.transform.GetChild(l).GetComponent <MeshRenderer>().material.color;

                        a = true;
                    }

                    if (obj.transform.GetChild(l).tag == "cubeCoin" &&  l>1)
                    {// SPAWN COINS

                        obj.transform.GetChild(l).gameObject.SetActive(false);
                        

                    }
                   
                    else if (obj.transform.GetChild(l).tag == "cubeCoin" && l<1)
                    {// SPAWN COINS

                        obj.transform.GetChild(l).gameObject.SetActive(true);
                    }
                     
                    else if (obj.transform.GetChild(l).tag == "wall")
                    { // SPAWN MINI WALL

                        obj.transform.GetChild(l).gameObject.SetActive(false);

                    }
                     
                    else if (obj.transform.GetChild(l).tag == "bigWall")
                    { // BIG WALL
                        obj.transform.GetChild(l).gameObject.SetActive(false);

                    }
                   
                    else if (obj.transform.GetChild(l).tag == "bonusPlus")
                    { // BONUS +

                        obj.transform.GetChild(l).gameObject.SetActive(false);

                    }
                    else if (obj.transform.GetChild(l).tag == "Armor")
                    { // ARMOR

                        obj.transform.GetChild(l).gameObject.SetActive(false);

                    }
                    else if (obj.transform.GetChild(l).tag == "Magnet")
                    {
                        obj.transform.GetChild(l).gameObject.SetActive(false);
                    }


                }

                obj.gameObject.SetActive(false);
                spawnObj.Add(obj.transform);
                cou++;
            }
        }

        RandomizeSequenceSpawn(spawnObj);

      

    }

    /// <summary>
    /// Moves every cubeCoin child of gb under a new child named "Cubes". Setting i to -1 restarts
    /// the scan after each move, because reparenting shifts the indices; the loop ends after a full
    /// pass finds no coins.
    /// </summary>
    public void SetCubeCoins(GameObject gb) // SEPARATE COINS TO OTHER PARENT
    {
        GameObject par = new GameObject();
        par.name = "Cubes";
        par.transform.localPosition = Vector3.zero;
        par.transform.SetParent(gb.transform);


        for (int i = 0; i < gb.transform.childCount; i++)
        {
            if (gb.transform.GetChild(i).gameObject.tag == "cubeCoin")
            {
                gb.transform.GetChild(i).transform.SetParent(par.transform);
                i = -1;
            }
        }
    }

    /// <summary>
    /// Fisher–Yates shuffle in place; lists of 0 or 1 items are unchanged, and a new System.Random
    /// is created on each call.
    /// </summary>
    public void RandomizeSequenceSpawn(List<Transform> lst)
    {
        System.Random rnd = new System.Random();

        for (int i = lst.Count - 1; i >= 1; i--)
        {

            int j = rnd.Next(i + 1);

            Transform temp = lst[j];
            lst[j] = lst[i];
            lst[i] = temp;

        }
    }

    /// <summary>
    /// Values outside 1–6 do nothing; calling again without ResetSpawn adds a second set of blocks
    /// to the pool.
    /// </summary>
    public void Initilize(int param)
    {
        if (param == 1)
        {
        
            InstanceOriginalObjects(original);
            InitilizeFirstSpawn();

        }
        else if (param == 2)
        {
            
            InstanceOriginalObjects(original2);
            InitilizeFirstSpawn();
        }
        else if (param == 3)
        {
            
            InstanceOriginalObjects(original3);
            InitilizeFirstSpawn();
        }
        else if (param == 4)
        {
            

            InstanceOriginalObjects(original4);
            InitilizeFirstSpawn();
        }
        else if (param == 5)
        {
            
            InstanceOriginalObjects(original5);
            InitilizeFirstSpawn();
        }
        else if (param == 6)
        {
            InstanceOriginalObjects(original6);
            InitilizeFirstSpawn();
        }
    }

    /// <summary>
    /// Destroys every pooled block and restores the pitch, start colour, timers, track position and
    /// counters to their starting values.
    /// </summary>
    public void ResetSpawn()
    {
        gameBlock.pitch = 1;

        startBlock.GetComponent<MeshRenderer>().material.color = startColor;

        currentArmorSpawnTime = armorSpawnTime;
        currentMagnetSpawnTime = 0;

        currentZ = tempCurrentZ;

        generateCount = 0;

        currentFirstSpawnCount = 0;
        currentFirstSpawnIndex = 0;


        foreach (Transform i in spawnObj)
        {
            Destroy(i.gameObject);
        }


        foreach (Transform t in bonuses)
        {
            Destroy(t.gameObject);
        }

        spawnObj.Clear();
        bonuses.Clear();

        bonus = false;

        temp = gameBlock;
    }

}
