/*
 * Drives one AI-controlled blob. It spawns or respawns at a random spot away from players, hunts
 * the nearest lighter player or enemy (or else the nearest food), grows with what it eats, and
 * splits into copies that fly out and later merge back. All pieces of one AI share a group list in
 * GameManager.mee.enemyPlayerList, chosen by playerIndex. Element 0 of that list is the leader
 * that steers, and the other pieces copy its heading. A copy's splitCase goes from 0 (flying out)
 * to 1 (returning) to 2 (normal play), while delayed Invoke calls time spawning, splitting and
 * boosters. Mass sets scale through setScaleValue and step length through setSpeedValue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Facebook.Unity;

public class enemyController : MonoBehaviour
{    
    /// <summary>
    /// playerMask is searched for prey in GetClosestObject and foodMask for food. onlyPlayerMask
    /// keeps spawn points clear of players and is the mask GetClosestObject2 searches.
    /// </summary>
    public LayerMask playerMask;
    public LayerMask foodMask;
    public LayerMask onlyPlayerMask;
    /// <summary>
    /// Size score of this piece. Eating adds to it and splitting divides it; setScaleValue and
    /// setSpeedValue derive scale and step length from it.
    /// </summary>
    public int mass;
    
    /// <summary>
    /// Distance moved per physics step along transform.up, set from mass by setSpeedValue.
    /// BoosterSpeedValue is added on top while a booster lasts.
    /// </summary>
    public float speedValue;
    public float BoosterSpeedValue;
    private float finalSpeed;
    /// <summary>
    /// Uniform scale worked out from mass by setScaleValue; Update writes it back to the transform
    /// every frame.
    /// </summary>
    public float defalutScaleValue;
    /// <summary>
    /// minScale is the base of the scale formula: 0.2 after resetEnemy and 0.3 for split copies.
    /// maxScale is filled in from GameManager, but setScaleValue clamps against
    /// GameManager.mee.maxScaleValue directly.
    /// </summary>
    public float minScale;
    public float maxScale;
    /// <summary>
    /// maxSpeed enters the timeout after which FixedUpdate drops the current target.
    /// </summary>
    public float maxSpeed;
    public float minSpeed;

    
    /// <summary>
    /// Set in Awake by every instance, split copies included, so it points at whichever enemy woke
    /// most recently.
    /// </summary>
    public static enemyController mee;
    
    /// <summary>
    /// Copied to the loopRotate speed of the spinning child in Awake, and to a split copy's quad.
    /// </summary>
    public int speedOfFidget;//Set Speed Of Fidget Using AI
    /// <summary>
    /// Set by resetFidgetSpeed when a booster's 5 seconds end. From then on FixedUpdate bleeds
    /// BoosterSpeedValue down to zero.
    /// </summary>
    public bool setFidgetToNormalSpeed;
    public GameObject playerNameTxtObj;
    public GameObject playerMassTxtObj;
    public string playerName;

    /// <summary>
    /// These helper objects are moved under AIPlayers_Parent at startup, and Update makes them
    /// follow this object's position.
    /// </summary>
    public GameObject AICheckCollider;
    public GameObject playerNameParent;
    public GameObject dummyPlayerHead;
    /// <summary>
    /// World point a freshly split copy glides to while its splitCase is 0.
    /// </summary>
    public Vector3 splitTargetPos;
    public bool isForceAttackPlayer;
    public bool isWithExtraSpeed;
    public GameObject playerQuad;
    public int playerIndex;
    /// <summary>
    /// Contact counter used when pieces of one group touch. A piece is absorbed once its count
    /// reaches GameManager.mee.splitCombineCount.
    /// </summary>
    public int collisionCount;
    /// <summary>
    /// Gate for normal play. Together with splitCase 2, it lets FixedUpdate search for targets and
    /// move.
    /// </summary>
    public bool readyToCollide;

    //PlayerForceMovementNReset
    public bool isDestoryed;
    /// <summary>
    /// Set after this AI splits. While it, or the group leader, has the flag set, moveEnemyPlayer
    /// will not split again; destroyGameObject clears the leader's flag once only one piece is
    /// left.
    /// </summary>
    public bool isSplitted;
    /// <summary>
    /// Cleared on reset and on fade-out, and set one second after generatePos places the enemy, so
    /// a new spawn stands still briefly.
    /// </summary>
    public bool isReadyToMove;

    /// <summary>
    /// -1 after Awake, 0 while a split copy flies out, 1 while it drifts back to the leader, 2 in
    /// normal play. Start only rolls a mass and calls resetEnemy while it is still -1.
    /// </summary>
    public int splitCase;

    /// <summary>
    /// Set by the setReadyToSplit timer 20 to 39 seconds after spawning or after the last split,
    /// and cleared by each split.
    /// </summary>
    public bool isReadyToSplit;
    /// <summary>
    /// Marks a copy made by splitting. An eaten copy is destroyed instead of respawned, and a copy
    /// stops being one when it ends up first in its group.
    /// </summary>
    public bool isDummyPlayer;
    public GameObject boosterEffect;

    /// <summary>
    /// True from fadeOutEnemy until resetEnemy. While set, FixedUpdate replaces hunting with
    /// sliding toward targetObj, the object that ate this one.
    /// </summary>
    public bool isMoveNReset;
    private GameObject targetObj;
    public LayerMask ristrictMask;
    /// <summary>
    /// Spawn-position retries counted by generatePos and reset to 0 in resetEnemy.
    /// </summary>
    int posCheckCount;
    
    public GameObject splittedPlayer;

    /// <summary>
    /// Current prey and current food target. moveEnemyPlayer steers toward the prey when there is
    /// one, otherwise toward the food.
    /// </summary>
    public GameObject nearEnemyObj;
    public GameObject nearFoodObj;
    /// <summary>
    /// The food search box is enemyRegion times this value wide, e.g. 10 × 7 = 70 units, against
    /// 12.5 units for the prey box.
    /// </summary>
    int foodRegionMultiplier = 7;
    /// <summary>
    /// Object that the next searches skip, set by setForceEscapedObj. Choosing any new target
    /// clears it.
    /// </summary>
    public GameObject forceEscapedObj;
    /// <summary>
    /// Shared by all enemies. Start adds one for each first spawn in offline modes, unless
    /// GameManager.startWithBigSize is set.
    /// </summary>
    public static int enemyCount = -1;
    /// <summary>
    /// True until the first resetEnemy, so the mass chosen in Start survives that first reset;
    /// later resets roll 5 to 14.
    /// </summary>
    bool isFirstSpawn = true;
    public bool isReadyToShoot = true;
    public float distanceToSpitPlayer = 1f;
    /// <summary>
    /// Scales the prey search box (5 × enemyRegion / 4 per side) and the food box (enemyRegion × 7
    /// per side).
    /// </summary>
    public float enemyRegion = 10f;
    /// <summary>
    /// Index into both a face image array and its matching name list, chosen in Awake or
    /// generatePos. It is -1 until then.
    /// </summary>
    public int fidgetIndex = -1;
    /// <summary>
    /// Also runs inside Instantiate for split copies, before splitPlayer overwrites their texture,
    /// name, mass and splitCase. It resets split, booster and shoot state and moves the name tag
    /// under AIPlayers_Parent; from then on, Update keeps the tag in place.
    /// </summary>
    private void Awake()
    {        
        mee = this;        
        boosterEffect.SetActive(false);
        BoosterSpeedValue = 0f;
        isDestoryed = false;
        setFidgetToNormalSpeed = false;
        isReadyToSplit = false;
        isReadyToShoot = false;
        speedOfFidget = GameManager.mee.fidgetInitialSpeed;
        // Child 0 carries the loopRotate that spins the sprite at the shared initial speed.
        transform.GetChild(0).GetComponent<loopRotate>().speed = speedOfFidget;
        if (GameManager.isOfflineMode || GameManager.isForceOfflineMode)
        {
            // Random.Range with int bounds excludes the upper bound, so every index of fidgetImgs
            // can come up.
            fidgetIndex = UnityEngine.Random.Range(0, GameManager.mee.fidgetImgs.Length);
            playerQuad.GetComponent<MeshRenderer>().material.mainTexture = GameManager.mee.fidgetImgs[fidgetIndex].texture;
        }
        playerNameParent.transform.SetParent(GameManager.mee.AIPlayers_Parent.transform);
        // -1 marks an enemy not made by splitting. splitPlayer sets 0 on copies after Awake has
        // run and before Start runs.
        splitCase = -1;
    }
    
    /// <summary>
    /// Runs after splitPlayer has set splitCase 0 on copies, so only enemies spawned some other way
    /// pick a mass and go through resetEnemy here.
    /// </summary>
    void Start()
    {
        // Keeps the prefab's scale until setScaleValue recomputes it from mass.
        defalutScaleValue = transform.localScale.x;

        if (GameManager.isOfflineMode || GameManager.isForceOfflineMode)
        {
            // First-spawn mass is 5 to 39 when startWithBigSize is set and 5 to 24 otherwise, with
            // the upper bounds excluded.
            if (isFirstSpawn && GameManager.startWithBigSize)
            {
                if (splitCase == -1)
                    mass = UnityEngine.Random.Range(5, 40);
            }
            else if (isFirstSpawn)
            {
                enemyCount++;
                if (splitCase == -1)
                    mass = UnityEngine.Random.Range(5, 25);
            }

            if (splitCase == -1)
                resetEnemy();
        }

        // Every piece, copies included, stays listed in playersListLB until OnDestroy takes it
        // out.
        GameManager.mee.playersListLB.Add(gameObject);
        AICheckCollider.transform.SetParent(GameManager.mee.AIPlayers_Parent.transform);
        // Cancelling first leaves a single pending split timer. Its delay is a whole number of
        // seconds from 20 to 39.
        CancelInvoke("setReadyToSplit");
        Invoke("setReadyToSplit", UnityEngine.Random.Range(20, 40));
    }    
    private void OnDestroy()
    {
        GameManager.mee.playersListLB.Remove(gameObject);
    }
    /// <summary>
    /// Shows the mass on the TextMesh; it is called after each change to mass.
    /// </summary>
    public void setPlayerMass()
    {
        playerMassTxtObj.GetComponent<TextMesh>().text = "" + mass;
    }
    public void setPlayerName()
    {
        playerNameTxtObj.GetComponent<TextMesh>().text = playerName;
    }
    /// <summary>
    /// Scheduled 0.3 s after resetEnemy, it puts the enemy into normal play.
    /// </summary>
    void setReadyToCollide()
    {
        readyToCollide = true;
        splitCase = 2;
    }
    /// <summary>
    /// Scheduled 1.3 s after a copy is made, it ends the fly-out and starts the drift back toward
    /// the group leader.
    /// </summary>
    void setStartReverseMove()
    {
        splitCase = 1;
    }
    /// <summary>
    /// mass / 300 is integer division, so speed drops in steps. Mass 0 to 299 gives 0.06, 300 to
    /// 599 gives 0.04, and 600 and above gives 0.02 after the lower clamp.
    /// </summary>
    void setSpeedValue()
    {
        speedValue = 0.06f - (0.02f * (mass / 300));
        if (speedValue > 0.07f)
            speedValue = 0.07f;
        else if (speedValue < 0.02f)
            speedValue = 0.02f;
    }

    /// <summary>
    /// Takes an eaten enemy out of play; obj is the eater, which the body then slides toward in
    /// FixedUpdate. A non-copy respawns through resetEnemy after 0.5 s, while a split copy is
    /// destroyed after 0.5 s.
    /// </summary>
    public void fadeOutEnemy(GameObject obj = null)
    {
        // Disabling the collider first stops further collision and trigger callbacks while the
        // enemy fades.
        GetComponent<CircleCollider2D>().enabled = false;
        isReadyToMove = false;
        GameManager.mee.AIPlayerIndexs.Remove(fidgetIndex);
        // Leaves its group. A leader gets a slot anew in resetEnemy, and a piece it leaves behind
        // takes over the old group.
        GameManager.mee.enemyPlayerList[playerIndex].Remove(gameObject);
        targetObj = obj;
        if (targetObj != null)
        {
            playerNameParent.SetActive(false);
            // Puts the body just behind the eater along z while keeping its x and y.
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, targetObj.transform.position.z + 0.1f);
        }
        isMoveNReset = true;
        if (!isDummyPlayer)
        {
            // CancelInvoke with no name drops every pending timer, including the split timer.
            // resetEnemy schedules a new one.
            CancelInvoke();
            Invoke("resetEnemy", 0.5f);
        }
        else
        {
            // A copy may still be flying out or returning. Forcing the normal-play state lets
            // FixedUpdate pull it toward the eater before it is destroyed.
            readyToCollide = true;
            splitCase = 2;
            CancelInvoke();
            Invoke("destroyGameObject", 0.5f);
        }
    }
    
    /// <summary>
    /// Picks a random point inside GameManager.mee.Min..Max and retries by recursion while a 20 ×
    /// 15 box around it holds a player, up to 10 retries; after that the last point is used anyway.
    /// It then refreshes size, speed, face and name, shows the enemy, and lets it move after one
    /// second.
    /// </summary>
    void generatePos()
    {
        Vector3 targetPos = new Vector3(UnityEngine.Random.Range(GameManager.mee.Min.x, GameManager.mee.Max.x), UnityEngine.Random.Range(GameManager.mee.Min.y, GameManager.mee.Max.y), 0);
        Collider2D[] playersInRange = Physics2D.OverlapBoxAll(new Vector2(targetPos.x, targetPos.y), new Vector3(20, 15, 0), 0f, onlyPlayerMask);
        if (playersInRange.Length != 0 && posCheckCount < 10)
        {
            posCheckCount++;
            generatePos();
        }
        else
        {
            setScaleValue();
            setPlayerMass();
            gameObject.transform.localScale = Vector3.one * defalutScaleValue;
            gameObject.transform.localPosition = targetPos;
            finalSpeed = (100f / speedValue);
            setSpeedValue();

            // Clears targets left over from the previous life, so FixedUpdate searches again from
            // the new spot.
            removeNearObj();
            gameObject.SetActive(true);
            // Fades the face quad back in over 0.2 s with iTween.
            iTween.FadeTo(playerQuad, iTween.Hash("alpha", 1, "time", 0.2f));

            // Face and name come from onlineFaceImgs and onlinePlayerNamesListNew in forced
            // offline mode, or when a non-offline challenge mode runs with a Facebook login;
            // otherwise they come from fidgetImgs and offlinePlayerNamesListNew. Each name list is
            // read at the image index, so it needs at least as many entries as its image array.
            if (!GameManager.isForceOfflineMode)
            {
                if (GameManager.challengeModeType != GameManager.challengeMode_Type.Offline && FB.IsLoggedIn)
                {
                    fidgetIndex = UnityEngine.Random.Range(0, GameManager.mee.onlineFaceImgs.Length);
                    playerName = GameManager.mee.onlinePlayerNamesListNew[fidgetIndex];
                    playerQuad.GetComponent<MeshRenderer>().material.mainTexture = GameManager.mee.onlineFaceImgs[fidgetIndex].texture;
                }
                else
                {
                    fidgetIndex = UnityEngine.Random.Range(0, GameManager.mee.fidgetImgs.Length);
                    playerName = GameManager.mee.offlinePlayerNamesListNew[fidgetIndex];
                    playerQuad.GetComponent<MeshRenderer>().material.mainTexture = GameManager.mee.fidgetImgs[fidgetIndex].texture;
                }

            }
            else
            {
                fidgetIndex = UnityEngine.Random.Range(0, GameManager.mee.onlineFaceImgs.Length);
                playerName = GameManager.mee.onlinePlayerNamesListNew[fidgetIndex];
                playerQuad.GetComponent<MeshRenderer>().material.mainTexture = GameManager.mee.onlineFaceImgs[fidgetIndex].texture;

            }

            setPlayerName();

            // enemyRegion stays 10 in plain offline mode and becomes a whole number from 10 to 14
            // in forced offline mode; in other modes it keeps its previous value.
            if (GameManager.isOfflineMode && !GameManager.isForceOfflineMode)
                enemyRegion = 10;
            else if (GameManager.isOfflineMode && GameManager.isForceOfflineMode)
                enemyRegion = UnityEngine.Random.Range(10, 15);

            // isReadyToMove stays false for one second after placement.
            Invoke("setReadyToMove", 1f);
        }
    }
    
    /// <summary>
    /// Gives this enemy a group slot, reusing the first empty list in enemyPlayerList or else
    /// appending a new one. The appended list is reached through lastEnemyPlayerIndex, so that
    /// counter has to equal enemyPlayerList.Count - 1. Example: three lists, none empty, counter 2
    /// → counter 3, a fourth list is added, and playerIndex becomes 3.
    /// </summary>
    public void setPlayerIndex()
    {
        bool isEmpty = false;
        for (int i = 0; i < GameManager.mee.enemyPlayerList.Count; i++)
        {
            if (GameManager.mee.enemyPlayerList[i].Count == 0)
            {
                playerIndex = i;
                isEmpty = true;
                break;
            }
        }
        if (!isEmpty)
        {
            GameManager.mee.lastEnemyPlayerIndex++;
            playerIndex = GameManager.mee.lastEnemyPlayerIndex;
            GameManager.mee.enemyPlayerList.Add(new List<GameObject>());
        }
    }
    /// <summary>
    /// Respawns the enemy as the leader of a fresh group. It clears split and booster state, takes
    /// a group slot, and enters normal play 0.3 s later. Mass is rolled again except on the first
    /// spawn, generatePos places the enemy, the split timer restarts, and isForceAttackPlayer is
    /// set with a 1 in 4 chance (value 1 out of 0 to 3).
    /// </summary>
    public void resetEnemy()
    {
        BoosterSpeedValue = 0;
        isSplitted = false;
        playerNameParent.SetActive(true);
        Invoke("setReadyToCollide", 0.3f);
        // setPlayerIndex must run before the Add so the enemy lands in the slot it was given. As
        // the only member, it becomes index 0, the leader.
        setPlayerIndex();
        GameManager.mee.enemyPlayerList[playerIndex].Add(gameObject);
        CancelInvoke("GetClosestObject2");
        // Re-enables the collider that fadeOutEnemy turned off.
        GetComponent<CircleCollider2D>().enabled = true;
        isMoveNReset = false;
        isReadyToMove = false;
        maxSpeed = 6f;
        minSpeed = 1f;
        minScale = 0.2f;
        maxScale = GameManager.mee.maxScaleValue;

        if (!isFirstSpawn)
        {
            mass = UnityEngine.Random.Range(5, 15);
        }
        isFirstSpawn = false;

        posCheckCount = 0;
        generatePos();
        CancelInvoke("setReadyToSplit");
        Invoke("setReadyToSplit", UnityEngine.Random.Range(20, 40));
        int randomForceAttackPlayer = UnityEngine.Random.Range(0, 4);
        if (randomForceAttackPlayer == 1)
            isForceAttackPlayer = true;
        else
            isForceAttackPlayer = false;
    }

    void setReadyToMove()
    {
        isReadyToMove = true;
    }
    /// <summary>
    /// Marks the current target, prey before food, as the one to skip. GetClosestObject passes over
    /// it until it picks something else, which clears the mark. With no target, nothing changes.
    /// </summary>
    public void setForceEscapedObj()
    {
        if (nearEnemyObj != null)
            forceEscapedObj = nearEnemyObj;
        else if (nearFoodObj != null)
            forceEscapedObj = nearFoodObj;
    }

    /// <summary>
    /// Clears both targets, so FixedUpdate runs a new search on its next step, and cancels any
    /// pending GetClosestObject2.
    /// </summary>
    public void removeNearObj()
    {
        CancelInvoke("GetClosestObject2");
        nearEnemyObj = null;
        nearFoodObj = null;

    }

    void setReadyToSplit()
    {
        isReadyToSplit = true;

    }

    /// <summary>
    /// Halves every piece of this group, spawning one copy beside each through GetClosestObject and
    /// splitPlayer. pieceCount is read before the loop, so copies appended during it are not split
    /// again. The gate compares this enemy's own mass with splitActiveCount for every piece.
    /// Example: a group holding one piece of mass 60 ends with two pieces of 30.
    /// </summary>
    public void splitClick()
    {
        int pieceCount = GameManager.mee.enemyPlayerList[playerIndex].Count;

        for (int i = 0; i < pieceCount; i++)
        {
            if (mass >= GameManager.mee.splitActiveCount)
            {
                int splitCountValue = 2;
                bool isOdd = false;

                // A missing piece aborts the split: the timer is rearmed and isSplitted is left
                // unchanged.
                if (GameManager.mee.enemyPlayerList[playerIndex][i] == null)
                {
                    isReadyToSplit = false;
                    Invoke("setReadyToSplit", UnityEngine.Random.Range(20, 40));
                    return;
                }

                // With splitCountValue fixed at 2, an odd mass rounds down for the piece at index
                // 0 and up for every later piece. The copy takes the same value as the piece it
                // came from.
                var newMassValue = GameManager.mee.enemyPlayerList[playerIndex][i].GetComponent<enemyController>().mass / splitCountValue;
                if ((GameManager.mee.enemyPlayerList[playerIndex][i].GetComponent<enemyController>().mass % splitCountValue) != 0)
                    isOdd = true;
                else
                    isOdd = false;

                if (!isOdd)
                {
                    GetClosestObject(i, splitCountValue, newMassValue);

                }
                else if (isOdd)
                {
                    if (i < splitCountValue - 1)
                    {
                        GetClosestObject(i, splitCountValue, newMassValue);
                    }
                    else
                    {
                        GetClosestObject(i, splitCountValue, newMassValue + 1);
                    }
                }
            }
        }

        isReadyToSplit = false;
        Invoke("setReadyToSplit", UnityEngine.Random.Range(20, 40));
        isSplitted = true;
    }

    /// <summary>
    /// Does no search despite its name. It clears nearEnemyObj, chooses where a new piece should
    /// go, and passes that spot to the matching splitPlayer overload. Without isFromCollider, the
    /// spot is dummyPlayerHead placed scale × offset along its local x. With isFromCollider, it is
    /// an offset vector along a random direction that splitPlayer later doubles.
    /// </summary>
    public void GetClosestObject(int index, int splitCountValue, int newMassValue, bool isFromCollider = false, GameObject existedGameObject = null, int existPlayerIndex = 0)
    {
        nearEnemyObj = null;
        int splitDirectionType = UnityEngine.Random.Range(0, 4);

        if (!isFromCollider)
        {
            // The random value is replaced by the scale tiers below in every case: scale up to 1.2
            // gives 20, under 1.5 gives 15, and larger gives 10. Example: scale 1.0 puts
            // dummyPlayerHead at local x 20.
            int splitOffset = UnityEngine.Random.Range(25, 35);
            if (GameManager.mee.enemyPlayerList[playerIndex][index].transform.localScale.x <= 1.2f)
                splitOffset = 20;
            else if (GameManager.mee.enemyPlayerList[playerIndex][index].transform.localScale.x > 1.2f && GameManager.mee.enemyPlayerList[playerIndex][index].transform.localScale.x < 1.5f)
                splitOffset = 15;
            else
                splitOffset = 10;

            GameManager.mee.enemyPlayerList[playerIndex][index].GetComponent<enemyController>().dummyPlayerHead.transform.localPosition = new Vector3(GameManager.mee.enemyPlayerList[playerIndex][index].transform.localScale.x * splitOffset, 0, 0);

            splitPlayer(GameManager.mee.enemyPlayerList[playerIndex][index].GetComponent<enemyController>().dummyPlayerHead.transform.position, index, splitCountValue, newMassValue);
        }
        else if (isFromCollider)
        {
            // Tiers for splitting one given piece: scale up to 1.2 gives 15, under 1.5 gives 10,
            // and otherwise 7.
            int splitOffset = UnityEngine.Random.Range(10, 20);
            if (GameManager.mee.enemyPlayerList[playerIndex][existPlayerIndex].transform.localScale.x <= 1.2f)
                splitOffset = 15;
            else if (GameManager.mee.enemyPlayerList[playerIndex][existPlayerIndex].transform.localScale.x > 1.2f && GameManager.mee.enemyPlayerList[playerIndex][existPlayerIndex].transform.localScale.x < 1.5f)
                splitOffset = 10;
            else
                splitOffset = 7;


            // splitDirectionType comes from Random.Range(0, 4), so one of the four axis directions
            // is chosen: left, right, up or down.
            if (splitDirectionType == 0)
                splitPlayer(new Vector3(-splitOffset, 0, 0), index, splitCountValue, newMassValue, isFromCollider, existedGameObject, existPlayerIndex);
            else if (splitDirectionType == 1)
                splitPlayer(new Vector3(splitOffset, 0, 0), index, splitCountValue, newMassValue, isFromCollider, existedGameObject, existPlayerIndex);
            else if (splitDirectionType == 2)
                splitPlayer(new Vector3(0, splitOffset, 0), index, splitCountValue, newMassValue, isFromCollider, existedGameObject, existPlayerIndex);
            else if (splitDirectionType == 3)
                splitPlayer(new Vector3(0, -splitOffset, 0), index, splitCountValue, newMassValue, isFromCollider, existedGameObject, existPlayerIndex);
            else if (splitDirectionType == 4)
                splitPlayer(new Vector3(-splitOffset, -splitOffset, 0), index, splitCountValue, newMassValue, isFromCollider, existedGameObject, existPlayerIndex);
            else if (splitDirectionType == 5)
                splitPlayer(new Vector3(splitOffset, -splitOffset, 0), index, splitCountValue, newMassValue, isFromCollider, existedGameObject, existPlayerIndex);
            else if (splitDirectionType == 6)
                splitPlayer(new Vector3(-splitOffset, splitOffset, 0), index, splitCountValue, newMassValue, isFromCollider, existedGameObject, existPlayerIndex);
            else
                splitPlayer(new Vector3(splitOffset, splitOffset, 0), index, splitCountValue, newMassValue, isFromCollider, existedGameObject, existPlayerIndex);
        }


    }

    /// <summary>
    /// Shrinks the piece at index to newMassValue and spawns a copy at the same position that flies
    /// to pos. The copy joins the same group at the end of the list, takes face and name from the
    /// leader at index 0, and gets splitCase 0 so it heads out, then turns back after 1.3 s.
    /// </summary>
    void splitPlayer(Vector3 pos, int index, int splitCountValue, int newMassValue)
    {
        GameManager.mee.enemyPlayerList[playerIndex][index].GetComponent<enemyController>().mass = newMassValue;
        GameManager.mee.enemyPlayerList[playerIndex][index].GetComponent<enemyController>().setPlayerMass();
        GameManager.mee.enemyPlayerList[playerIndex][index].GetComponent<enemyController>().setScaleValue();
        GameManager.mee.enemyPlayerList[playerIndex][index].GetComponent<enemyController>().setSpeedValue();

        // Instantiate runs the copy's Awake at once, so each setting below overwrites what Awake
        // chose. Start later sees splitCase 0 and leaves the copied mass alone.
        splittedPlayer = Instantiate(GameManager.mee.AIPlayerPrefab, GameManager.mee.enemyPlayerList[playerIndex][index].transform.position, Quaternion.identity);
        splittedPlayer.transform.SetParent(GameManager.mee.AIPlayers_Parent.transform);
        // The quad and name tag are moved out of the copy's hierarchy. Update and FixedUpdate move
        // them instead, and destroyGameObject removes them separately.
        splittedPlayer.GetComponent<enemyController>().playerQuad.transform.SetParent(GameManager.mee.AIPlayers_Parent.transform);
        splittedPlayer.GetComponent<enemyController>().isDummyPlayer = true;
        splittedPlayer.GetComponent<enemyController>().playerNameParent.transform.SetParent(GameManager.mee.AIPlayers_Parent.transform);
        splittedPlayer.GetComponent<enemyController>().playerQuad.GetComponent<MeshRenderer>().material.mainTexture = GameManager.mee.enemyPlayerList[playerIndex][0].GetComponent<enemyController>().playerQuad.GetComponent<MeshRenderer>().material.mainTexture;
        splittedPlayer.GetComponent<enemyController>().playerName = GameManager.mee.enemyPlayerList[playerIndex][0].GetComponent<enemyController>().playerName;
        splittedPlayer.GetComponent<enemyController>().playerIndex = GameManager.mee.enemyPlayerList[playerIndex][index].GetComponent<enemyController>().playerIndex;

        GameManager.mee.enemyPlayerList[playerIndex].Add(splittedPlayer);
        splittedPlayer.GetComponent<enemyController>().splitTargetPos = pos;
        // Keeping readyToCollide false holds the copy out of hunting until a collision with the
        // leader, or fadeOutEnemy, turns it on.
        splittedPlayer.GetComponent<enemyController>().readyToCollide = false;
        splittedPlayer.GetComponent<enemyController>().defalutScaleValue = GameManager.mee.enemyPlayerList[playerIndex][index].GetComponent<enemyController>().defalutScaleValue;
        splittedPlayer.GetComponent<enemyController>().speedOfFidget = GameManager.mee.enemyPlayerList[playerIndex][index].GetComponent<enemyController>().speedOfFidget;
        splittedPlayer.GetComponent<enemyController>().playerQuad.GetComponent<loopRotate>().speed = splittedPlayer.GetComponent<enemyController>().speedOfFidget;
        // Read after the piece was shrunk above, so the copy and the piece end with equal mass.
        splittedPlayer.GetComponent<enemyController>().mass = GameManager.mee.enemyPlayerList[playerIndex][index].GetComponent<enemyController>().mass;
        splittedPlayer.GetComponent<enemyController>().minScale = 0.3f;
        splittedPlayer.GetComponent<enemyController>().maxScale = GameManager.mee.maxScaleValue;
        splittedPlayer.GetComponent<enemyController>().setPlayerMass();
        splittedPlayer.GetComponent<enemyController>().setPlayerName();
        splittedPlayer.GetComponent<enemyController>().setScaleValue();
        splittedPlayer.GetComponent<enemyController>().setSpeedValue();
        // Cancels any pending switch to normal play, so only the split timers below drive the
        // copy.
        splittedPlayer.GetComponent<enemyController>().CancelInvoke("setReadyToCollide");

        splittedPlayer.GetComponent<enemyController>().splitCase = 0;
        splittedPlayer.GetComponent<enemyController>().Invoke("setStartReverseMove", 1.3f);
    }

    /// <summary>
    /// Breaks the given piece of this group into up to four pieces placed around it. Nothing
    /// happens if obj is not in this enemy's group list; the search stops at the first match.
    /// </summary>
    public void splitPlayer(GameObject obj)
    {
        for (int j = 0; j < GameManager.mee.enemyPlayerList[playerIndex].Count; j++)
        {
            if (obj.GetInstanceID() == GameManager.mee.enemyPlayerList[playerIndex][j].GetInstanceID())
            {
                
                int splitCountValue = 0;
                if (GameManager.mee.enemyPlayerList[playerIndex][j].GetComponent<enemyController>().mass <= 100)
                    splitCountValue = GameManager.mee.enemyPlayerList[playerIndex][j].GetComponent<enemyController>().mass / 25;
                else
                    splitCountValue = 4;
                // splitCountValue is mass/25 up to mass 100, otherwise 4 pieces. Example: mass 76
                // gives 3 pieces of 25, and the odd remainder makes the last one 26, for 76 in
                // total. Below mass 25 there is no piece to make, so nothing splits.
                if (splitCountValue == 0)
                    break;
                var newMassValue = GameManager.mee.enemyPlayerList[playerIndex][j].GetComponent<enemyController>().mass / splitCountValue;

                bool isOdd = false;
                    if ((GameManager.mee.enemyPlayerList[playerIndex][j].GetComponent<enemyController>().mass % splitCountValue) != 0)
                        isOdd = true;
                    else
                        isOdd = false;

                // Pieces added by this loop go to the end of the list, so index j keeps pointing
                // at the piece being split.
                for (int i = 0; i < splitCountValue; i++)
                {
                    if (!isOdd)
                    {
                        GetClosestObject(i, splitCountValue, newMassValue, true, GameManager.mee.enemyPlayerList[playerIndex][j], j);

                    }
                    else if (isOdd)
                    {
                        if (i < splitCountValue - 1)
                        {
                            GetClosestObject(i, splitCountValue, newMassValue, true, GameManager.mee.enemyPlayerList[playerIndex][j], j);
                        }
                        else
                        {
                            GetClosestObject(i, splitCountValue, newMassValue + 1, true, GameManager.mee.enemyPlayerList[playerIndex][j], j);
                        }
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Places one share of a split of the piece at existPlayerIndex. Each share after the first
    /// spawns a copy at that piece's position, which glides to that position plus twice pos.
    /// Example: an offset of 15 to the right lands the copy 30 units right.
    /// </summary>
    void splitPlayer(Vector3 pos, int index, int splitCountValue, int newMassValue, bool isFromCollider, GameObject existedGameObject, int existPlayerIndex)
    {
        // The object being split keeps the first share and only shrinks to it. Every other share
        // spawns a new copy beside it.
        if (index == 0)
        {
            existedGameObject.GetComponent<enemyController>().mass = newMassValue;
            existedGameObject.GetComponent<enemyController>().setPlayerMass();
            existedGameObject.GetComponent<enemyController>().setScaleValue();
            existedGameObject.GetComponent<enemyController>().setSpeedValue();
        }
        else
        {
            Vector3 targetPos = GameManager.mee.enemyPlayerList[playerIndex][existPlayerIndex].transform.position + pos * 2;
            GameObject newPlayer = Instantiate(GameManager.mee.AIPlayerPrefab, GameManager.mee.enemyPlayerList[playerIndex][existPlayerIndex].transform.position, Quaternion.identity);

            newPlayer.transform.SetParent(GameManager.mee.AIPlayers_Parent.transform);
            newPlayer.GetComponent<enemyController>().playerQuad.transform.SetParent(GameManager.mee.AIPlayers_Parent.transform);

            newPlayer.GetComponent<enemyController>().isDummyPlayer = true;
            newPlayer.GetComponent<enemyController>().playerNameParent.transform.SetParent(GameManager.mee.AIPlayers_Parent.transform);
            newPlayer.GetComponent<enemyController>().playerQuad.GetComponent<MeshRenderer>().material.mainTexture = GameManager.mee.enemyPlayerList[playerIndex][0].GetComponent<enemyController>().playerQuad.GetComponent<MeshRenderer>().material.mainTexture;
            newPlayer.GetComponent<enemyController>().playerName = GameManager.mee.enemyPlayerList[playerIndex][0].GetComponent<enemyController>().playerName;
            newPlayer.GetComponent<enemyController>().playerIndex = GameManager.mee.enemyPlayerList[playerIndex][existPlayerIndex].GetComponent<enemyController>().playerIndex;

            GameManager.mee.enemyPlayerList[playerIndex].Add(newPlayer);
            newPlayer.GetComponent<enemyController>().splitTargetPos = targetPos;
            newPlayer.GetComponent<enemyController>().readyToCollide = false;
            newPlayer.GetComponent<enemyController>().defalutScaleValue = GameManager.mee.enemyPlayerList[playerIndex][existPlayerIndex].GetComponent<enemyController>().defalutScaleValue;
            newPlayer.GetComponent<enemyController>().speedOfFidget = GameManager.mee.enemyPlayerList[playerIndex][existPlayerIndex].GetComponent<enemyController>().speedOfFidget;
            newPlayer.GetComponent<enemyController>().playerQuad.GetComponent<loopRotate>().speed = newPlayer.GetComponent<enemyController>().speedOfFidget;
            // Unlike the halving split, the copy gets the share passed in, so the extra unit of an
            // odd mass goes only to the last copy.
            newPlayer.GetComponent<enemyController>().mass = newMassValue;
            newPlayer.GetComponent<enemyController>().minScale = 0.3f;
            newPlayer.GetComponent<enemyController>().maxScale = GameManager.mee.maxScaleValue;
            newPlayer.GetComponent<enemyController>().setPlayerMass();
            newPlayer.GetComponent<enemyController>().setPlayerName();
            newPlayer.GetComponent<enemyController>().setScaleValue();
            newPlayer.GetComponent<enemyController>().setSpeedValue();
            newPlayer.GetComponent<enemyController>().CancelInvoke("setReadyToCollide");

            newPlayer.GetComponent<enemyController>().splitCase = 0;
            newPlayer.GetComponent<enemyController>().Invoke("setStartReverseMove", 1.3f);
        }
    }    
    /// <summary>
    /// Keeps the detached quad, check collider and name tag on top of the body, and puts the
    /// mass-based scale back on the transform each frame. It stops once isDestoryed is set, while
    /// Destroy is still pending.
    /// </summary>
    void Update()
    {
        if (isDestoryed)
            return;

        playerQuad.transform.position = gameObject.transform.position;
        
            transform.localScale = Vector3.one * defalutScaleValue;
        
        AICheckCollider.transform.position = gameObject.transform.position;
        playerNameParent.transform.localScale = gameObject.transform.localScale;
        playerNameParent.transform.position = gameObject.transform.position;
    }
    /// <summary>
    /// Runs the per-piece state machine. In normal play, a piece without targets searches for them;
    /// the leader steers, and the other pieces copy its heading and step forward, so the group
    /// travels side by side. An eaten piece slides into its eater instead, and splitCase 0 and 1
    /// move a fresh copy out to splitTargetPos and back toward the leader. The speed booster is
    /// also bled off here once it has expired.
    /// </summary>
    void FixedUpdate()
    {
        if (isDestoryed)
            return;        
        // The face quad lives outside the hierarchy, so its size is set here to 8 times the body
        // scale.
        playerQuad.transform.localScale = gameObject.transform.localScale * 8f;
        if (readyToCollide && splitCase == 2)
        {
            if (!isMoveNReset)
            {
                if (nearEnemyObj == null && nearFoodObj == null)
                {
                    GetClosestObject();
                    CancelInvoke("removeNearObj");
                    // The target is dropped after 5 × maxSpeed / speedValue seconds to force a
                    // fresh search. With maxSpeed 6, that is 500 s at speed 0.06 and 1500 s at
                    // 0.02.
                    Invoke("removeNearObj", 5f * maxSpeed / speedValue);
                }
                if (nearEnemyObj != null || nearFoodObj != null)
                {
                    if (isReadyToMove)
                    {
                        // A follower moves only while it has a target of its own, but its
                        // direction comes from the leader's rotation.
                        if (gameObject.GetInstanceID() == GameManager.mee.enemyPlayerList[playerIndex][0].GetInstanceID())
                            moveEnemyPlayer();
                        else
                        {
                            transform.eulerAngles = GameManager.mee.enemyPlayerList[playerIndex][0].transform.eulerAngles;
                            transform.position += transform.up * speedValue;
                        }
                    }

                }
            }
            else if (targetObj != null)
            {

                Vector3 targetPos = targetObj.transform.position;
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so with a 0.02 s step each
                // update covers 12% of the remaining distance.
                transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * 6f);
                if (transform.localScale.x > 0)
                    transform.localScale = new Vector3(transform.localScale.x - 0.1f, transform.localScale.y - 0.1f, transform.localScale.z);
            }
        }
        else if (splitCase == 0)
        {
            transform.localScale = Vector3.one * defalutScaleValue;
            transform.position = Vector3.Lerp(transform.position, splitTargetPos, Time.deltaTime * 6f);
            playerQuad.transform.position = gameObject.transform.position;

        }
        else if (splitCase == 1)
        {
            transform.localScale = Vector3.one * defalutScaleValue;
            // Drifts back at a third of the fly-out rate. If the group lost its leader and this
            // piece is now first, it takes over: it stops being a copy and enters normal play.
            transform.position = Vector3.Lerp(transform.position, GameManager.mee.enemyPlayerList[playerIndex][0].transform.position, Time.deltaTime * 2f);

            if (gameObject.GetInstanceID() == GameManager.mee.enemyPlayerList[playerIndex][0].GetInstanceID())
            {
                isDummyPlayer = false;
                splitCase = 2;
            }
        }

        // After resetFidgetSpeed fires, the 0.05 boost shrinks by 0.001 per step, about 50 steps
        // or one second at a 0.02 s step. A value pushed below zero is set back to 0 on the next
        // step.
        if (setFidgetToNormalSpeed && BoosterSpeedValue > 0)
        {
            BoosterSpeedValue -= 0.001f;
        }
        else if (BoosterSpeedValue < 0)
        {
            BoosterSpeedValue = 0;
        }
    }
 

    /// <summary>
    /// Looks for prey first: the nearest object on playerMask that is lighter than this piece, is
    /// not this piece itself, and is not forceEscapedObj, inside a square 5 × enemyRegion / 4 wide
    /// (12.5 units for enemyRegion 10). Only when no prey is found does it search for food in a box
    /// enemyRegion × 7 wide. Picking any target clears forceEscapedObj.
    /// </summary>
    public void GetClosestObject()
    {
        Collider2D[] colliders = Physics2D.OverlapBoxAll(gameObject.transform.position, new Vector3((5f * enemyRegion)/4f, (5f * enemyRegion) / 4f, 0), 0f, playerMask);

        // Half the box side is 6.25, so every hit lies within about 8.8 units and this starting
        // bound excludes none of them.
        float minimumDistance = (5f * enemyRegion) / 4f;
        nearEnemyObj = null;
        for (int i = 0; i < colliders.Length; i++)
        {
            float otherPlayerMass = 0;
            if (colliders[i].GetComponent<playerController>())
            {
                // A human player's mass is read from the static playerController.mee, not from the
                // hit object's own component. A hit with neither component counts as mass 0.
                otherPlayerMass = playerController.mee.mass;
                
            }
            else if (colliders[i].GetComponent<enemyController>())
            {
                otherPlayerMass = colliders[i].GetComponent<enemyController>().mass;
                
            }


            if (colliders[i].gameObject != gameObject && mass > otherPlayerMass)
            {

                if (forceEscapedObj == null || colliders[i].gameObject.GetInstanceID() != forceEscapedObj.GetInstanceID())
                {
                    float distance = (gameObject.transform.position - colliders[i].gameObject.transform.position).magnitude;
                    if (distance < minimumDistance)
                    {
                        nearEnemyObj = colliders[i].gameObject;
                        forceEscapedObj = null;
                        minimumDistance = distance;
                    }
                }

                
            }

        }

        if (nearEnemyObj == null)
        {

            // An angle of 360 degrees gives the same box as 0, and the z size has no effect on a
            // 2D overlap.
            Collider2D[] foodColliders = Physics2D.OverlapBoxAll(gameObject.transform.position, new Vector3(enemyRegion * foodRegionMultiplier, enemyRegion * foodRegionMultiplier, enemyRegion * foodRegionMultiplier), 360f, foodMask);
            float foodMinimumDistance = enemyRegion * foodRegionMultiplier;
            nearFoodObj = null;

            for (int i = 0; i < foodColliders.Length; i++)
            {
                float distance = (gameObject.transform.position - foodColliders[i].gameObject.transform.position).magnitude;
                if (distance < foodMinimumDistance)
                {
                    if (forceEscapedObj == null || foodColliders[i].gameObject.GetInstanceID() != forceEscapedObj.GetInstanceID())
                    {
                        nearFoodObj = foodColliders[i].gameObject;
                        foodMinimumDistance = distance;
                        forceEscapedObj = null;
                    }
                }
            }
        }
        else if (nearFoodObj != null && isReadyToSplit && mass > GameManager.mee.splitActiveCount)//enemy in front of eat food then split
        {
            splitClick();
        }
    }


    //For Normal Object Without Velocity
    public void GetClosestObject2()
    {

        // A narrower search over onlyPlayerMask that weighs only human players' mass. Unlike
        // GetClosestObject, it does not clear nearEnemyObj first, so an earlier target is kept
        // when nothing closer is found.
        Collider2D[] colliders = Physics2D.OverlapBoxAll(gameObject.transform.position, new Vector3((5f * enemyRegion) / 4f, (5f * enemyRegion) / 4f, 0), 0f, onlyPlayerMask);

        float minimumDistance = (5f * enemyRegion) / 4f;
        for (int i = 0; i < colliders.Length; i++)
        {
            float otherPlayerMass = 0;
            if (colliders[i].GetComponent<playerController>())
            {
                otherPlayerMass = playerController.mee.mass;
                
            }



            if (colliders[i].gameObject != gameObject && mass > otherPlayerMass)
            {

                if (forceEscapedObj == null || colliders[i].gameObject.GetInstanceID() != forceEscapedObj.GetInstanceID())
                {
                    float distance = (gameObject.transform.position - colliders[i].gameObject.transform.position).magnitude;
                    if (distance < minimumDistance)
                    {
                        nearEnemyObj = colliders[i].gameObject;
                        minimumDistance = distance;
                        forceEscapedObj = null;
                    }
                }

                
            }

        }

    }
    
    /// <summary>
    /// Steers the leader one step toward its prey, or toward its food when there is no prey, and
    /// gives up a prey that has grown heavier than itself. It then may split to attack: only when
    /// neither this piece nor the group leader is split, the split timer has fired, mass is above
    /// splitActiveCount, and half the mass, rounded down, exceeds the prey's. Example: mass 91
    /// against a player of 44 gives 45 &gt; 44, so it splits.
    /// </summary>
    public void moveEnemyPlayer()
    {
        if (nearEnemyObj != null)
        {

            //Tag Check For Forced Force Attack Purpose
            if (nearEnemyObj.tag == "Enemy" && nearEnemyObj.GetComponent<enemyController>().mass > mass)
            {
                removeNearObj();
                return;
            }
            else if (nearEnemyObj.tag == "Player" && nearEnemyObj.GetComponent<playerController>().mass > mass)
            {
                removeNearObj();
                return;
            }

            // The step length is speedValue plus any booster; setAIRotation turns toward this
            // point and covers that distance.
            Vector3 targetPoint = transform.position + (nearEnemyObj.transform.position - transform.position).normalized * (speedValue + BoosterSpeedValue);
            setAIRotation(targetPoint);
        }
        else if (nearFoodObj != null)
        {
            Vector3 targetPoint = transform.position + (nearFoodObj.transform.position - transform.position).normalized * (speedValue + BoosterSpeedValue);
            setAIRotation(targetPoint);
        }
        else
        {
            removeNearObj();
        }

        


        if (!isSplitted && !GameManager.mee.enemyPlayerList[playerIndex][0].GetComponent<enemyController>().isSplitted && nearEnemyObj != null && isReadyToSplit && mass > GameManager.mee.splitActiveCount)
        {
            if (nearEnemyObj.GetComponent<playerController>() && mass / 2 > nearEnemyObj.GetComponent<playerController>().mass)
            {
                splitClick();
            }
            else if (nearEnemyObj.GetComponent<enemyController>() && mass / 2 > nearEnemyObj.GetComponent<enemyController>().mass)
            {
                splitClick();
            }
        }
    }
    /// <summary>
    /// Vector2.Angle is unsigned, so the sign comes from whether the target is below, and the
    /// whole-degree result is folded into 0 to 359. Adding 270 turns the sprite so its up axis
    /// points at the target. Straight right gives angle 0 and z 270; straight down gives 270 and z
    /// 540, the same as 180.
    /// </summary>
    void setAIRotation(Vector3 targetPosition)
    {
        Vector3 lookAtTarget = targetPosition - transform.position;
        float signValue = (targetPosition.y < transform.position.y) ? -1.0f : 1.0f;
        int angle = (int)(Vector2.Angle(Vector3.right, lookAtTarget) * signValue);

        if (angle < 0)
            angle = 360 + angle;


        Vector3 currentRotation = new Vector3(0, 0, angle + 90 + 180);
        transform.eulerAngles = currentRotation;

        // Steps the distance to targetPosition along the new rotation, so a booster's extra speed
        // counts.
        transform.position += transform.up * lookAtTarget.magnitude;
    }

    /// <summary>
    /// Piecewise linear in mass, with the growth per unit falling in each band: full
    /// scaleIncrementValue up to 50, a third from 50 to 100, a fifth to 200, a seventh to 300, and
    /// a ninth beyond. Each band starts from the total of the bands below it. Example: mass 150
    /// gives minScale + 50s + 50s/3 + 50s/5, with s = scaleIncrementValue. The result is capped at
    /// GameManager.mee.maxScaleValue and applied to the transform.
    /// </summary>
    public void setScaleValue()
    {
        if (mass >= 300)
        {
            defalutScaleValue = minScale + 50f * GameManager.mee.scaleIncrementValue + ((50 * GameManager.mee.scaleIncrementValue) / 3) + ((100 * GameManager.mee.scaleIncrementValue) / 5) + ((100 * GameManager.mee.scaleIncrementValue) / 7) + ((mass - 300) * GameManager.mee.scaleIncrementValue) / 9;
        }
        else if (mass >= 200)
        {
            defalutScaleValue = minScale + 50f * GameManager.mee.scaleIncrementValue + ((50 * GameManager.mee.scaleIncrementValue) / 3) + ((100 * GameManager.mee.scaleIncrementValue) / 5) + ((mass - 200) * GameManager.mee.scaleIncrementValue) / 7;
        }
        else if (mass >= 100)
        {
            defalutScaleValue = minScale + 50f * GameManager.mee.scaleIncrementValue + ((50 * GameManager.mee.scaleIncrementValue) / 3) + ((mass - 100) * GameManager.mee.scaleIncrementValue) / 5;
        }
        else if (mass >= 50)
        {
            defalutScaleValue = minScale + 50f * GameManager.mee.scaleIncrementValue + ((mass - 50) * GameManager.mee.scaleIncrementValue) / 3;
        }
        else
        {
            defalutScaleValue = minScale + (mass * GameManager.mee.scaleIncrementValue);
        }

        if (defalutScaleValue > GameManager.mee.maxScaleValue)
            defalutScaleValue = GameManager.mee.maxScaleValue;

        transform.localScale = Vector3.one * defalutScaleValue;
    }
    #region UserDefaultFunctions        
    /// <summary>
    /// Gives a 0.05 step bonus and hides the pickup. The 5-second timer restarts, so a second
    /// booster extends the full-strength period; decay starts only when resetFidgetSpeed runs.
    /// </summary>
    void collectSpeedBooster(GameObject obj)
    {                
        BoosterSpeedValue = 0.05f;
        obj.SetActive(false);        
        CancelInvoke("resetFidgetSpeed");
        setFidgetToNormalSpeed = false;
        boosterEffect.SetActive(true);
        Invoke("resetFidgetSpeed", 5f);
        obj.GetComponent<SpeedBooster>().pickedUp();
    }
    /// <summary>
    /// Hides the coin and hands the rest to its coinController.
    /// </summary>
    void collectCoin(GameObject obj)
    {        
        obj.SetActive(false);        
        obj.GetComponent<coinController>().pickedUp();
    }
    /// <summary>
    /// Each pickup type first drops the target if it is the touched object, so FixedUpdate picks a
    /// new one. Both food tags count as one unit of mass through changeScaleNSpeed.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "food")
        {
            if (nearFoodObj != null && nearFoodObj.GetInstanceID() == coll.gameObject.GetInstanceID())
            {
                removeNearObj();
            }            
            changeScaleNSpeed(1, coll.gameObject);
        }
        
        else if (coll.gameObject.tag == "foodType2")
        {
            if (nearFoodObj != null && nearFoodObj.GetInstanceID() == coll.gameObject.GetInstanceID())
            {
                removeNearObj();
            }
            changeScaleNSpeed(1, coll.gameObject);
        }        
        else if (coll.gameObject.tag == "SpeedBooster1" || coll.gameObject.tag == "SpeedBooster2" || coll.gameObject.tag == "SpeedBooster3")
        {
            if (nearFoodObj != null && nearFoodObj.GetInstanceID() == coll.gameObject.GetInstanceID())
            {
                removeNearObj();
            }
            collectSpeedBooster(coll.gameObject);
        }
        else if (coll.gameObject.tag == "coin")
        {
            if (nearFoodObj != null && nearFoodObj.GetInstanceID() == coll.gameObject.GetInstanceID())
            {
                removeNearObj();
            }
            collectCoin(coll.gameObject);
        }

    }
    /// <summary>
    /// Repeats the enter handling for objects that stay overlapped. Handled pickups are
    /// deactivated, which normally ends the overlap.
    /// </summary>
    void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "food")
        {
            if (nearFoodObj != null && nearFoodObj.GetInstanceID() == coll.gameObject.GetInstanceID())
            {
                removeNearObj();
            }
            changeScaleNSpeed(1, coll.gameObject);
        }
        
        else if (coll.gameObject.tag == "foodType2")
        {
            if (nearFoodObj != null && nearFoodObj.GetInstanceID() == coll.gameObject.GetInstanceID())
            {
                removeNearObj();
            }
            changeScaleNSpeed(1, coll.gameObject);
        }
        else if (coll.gameObject.tag == "SpeedBooster1" || coll.gameObject.tag == "SpeedBooster2" || coll.gameObject.tag == "SpeedBooster3")
        {
            if (nearFoodObj != null && nearFoodObj.GetInstanceID() == coll.gameObject.GetInstanceID())
            {
                removeNearObj();
            }
            collectSpeedBooster(coll.gameObject);
        }
        else if (coll.gameObject.tag == "coin")
        {
            if (nearFoodObj != null && nearFoodObj.GetInstanceID() == coll.gameObject.GetInstanceID())
            {
                removeNearObj();
            }
            collectCoin(coll.gameObject);
        }
    }

    /// <summary>
    /// Contact between two pieces of the same group is handled only by the leader. Both counters
    /// rise, a returning piece is switched into normal play beside the leader, and once the other
    /// piece's count reaches splitCombineCount its mass is added to the leader and it is destroyed.
    /// Contact with another group's enemy goes to changeScaleNSpeed with value 5, where this enemy
    /// eats the other if the other is lighter.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Enemy")
        {

            if (playerIndex == coll.gameObject.GetComponent<enemyController>().playerIndex)
            {
                if (!coll.gameObject.GetComponent<enemyController>().isDestoryed && coll.gameObject.GetComponent<enemyController>().collisionCount < GameManager.mee.splitCombineCount && gameObject.GetInstanceID() == GameManager.mee.enemyPlayerList[playerIndex][0].GetInstanceID())
                {
                    collisionCount++;
                    coll.gameObject.GetComponent<enemyController>().collisionCount++;
                    if (coll.gameObject.GetComponent<enemyController>().splitCase == 1 && GameManager.mee.enemyPlayerList[playerIndex].Count > 1 && gameObject.GetInstanceID() == GameManager.mee.enemyPlayerList[playerIndex][0].GetInstanceID())
                    {
                        coll.gameObject.GetComponent<enemyController>().splitCase = 2;
                        coll.gameObject.GetComponent<enemyController>().readyToCollide = true;
                        coll.gameObject.GetComponent<enemyController>().isReadyToMove = true;
                    }
                    // Example: with splitCombineCount 3, the merge happens on the third counted
                    // contact, whether it is counted here or in OnCollisionStay2D.
                    if (coll.gameObject.GetComponent<enemyController>().collisionCount >= GameManager.mee.splitCombineCount)
                    {
                        mass += coll.gameObject.GetComponent<enemyController>().mass;
                        setPlayerMass();
                        setScaleValue();

                        GameManager.mee.enemyPlayerList[playerIndex].Remove(coll.gameObject);
                        coll.gameObject.GetComponent<enemyController>().destroyGameObject();
                        removeNearObj();
                        collisionCount = 0;
                    }
                }
            }
            else
            {
                changeScaleNSpeed(5, coll.gameObject);
            }
            
        }

    }

    /// <summary>
    /// Removes a piece for good. Callers take the piece out of its group list first, so the count
    /// checked below is what remains; with one member left, the leader's isSplitted is cleared so
    /// it may split again. isDestoryed is set before Destroy, which takes effect at the end of the
    /// frame, so Update and FixedUpdate ignore the piece meanwhile. The quad, name tag and check
    /// collider are destroyed separately because they can sit outside this object's hierarchy.
    /// </summary>
    public void destroyGameObject()
    {
        CancelInvoke("setStartReverseMove");
        CancelInvoke("GetClosestObject2");
        CancelInvoke("setReadyToCollide");
        CancelInvoke();
        if (GameManager.mee.enemyPlayerList[playerIndex].Count == 1)
        {
            GameManager.mee.enemyPlayerList[playerIndex][0].GetComponent<enemyController>().isSplitted = false;
        }
        isDestoryed = true;
        Destroy(playerNameParent);
        Destroy(playerQuad);
        Destroy(AICheckCollider);
        Destroy(gameObject);
    }
    /// <summary>
    /// Same merge counting as OnCollisionEnter2D, run on every physics step the pieces stay in
    /// contact, so sustained contact keeps adding to both counters.
    /// </summary>
    void OnCollisionStay2D(Collision2D coll)
    {

        if (coll.gameObject.tag == "Enemy")
        {

            if (playerIndex == coll.gameObject.GetComponent<enemyController>().playerIndex)
            {
                if (!coll.gameObject.GetComponent<enemyController>().isDestoryed && coll.gameObject.GetComponent<enemyController>().collisionCount < GameManager.mee.splitCombineCount && gameObject.GetInstanceID() == GameManager.mee.enemyPlayerList[playerIndex][0].GetInstanceID())
                {
                    collisionCount++;
                    coll.gameObject.GetComponent<enemyController>().collisionCount++;
                    if (coll.gameObject.GetComponent<enemyController>().splitCase == 1 && GameManager.mee.enemyPlayerList[playerIndex].Count > 1 && gameObject.GetInstanceID() == GameManager.mee.enemyPlayerList[playerIndex][0].GetInstanceID())
                    {
                        coll.gameObject.GetComponent<enemyController>().splitCase = 2;
                        coll.gameObject.GetComponent<enemyController>().readyToCollide = true;
                        coll.gameObject.GetComponent<enemyController>().isReadyToMove = true;
                    }
                    if (coll.gameObject.GetComponent<enemyController>().collisionCount >= GameManager.mee.splitCombineCount)
                    {
                        mass += coll.gameObject.GetComponent<enemyController>().mass;
                        setPlayerMass();
                        setScaleValue();

                        GameManager.mee.enemyPlayerList[playerIndex].Remove(coll.gameObject);
                        coll.gameObject.GetComponent<enemyController>().destroyGameObject();
                        removeNearObj();
                    }
                }
            }


        }
    }
    #endregion

    #region MultiplayerPartUserDefined

    /// <summary>
    /// Applies eating only in offline modes; in other modes the call changes nothing.
    /// </summary>
    public void changeScaleNSpeed(int massValue, GameObject obj)
    {
        if (GameManager.isOfflineMode || GameManager.isForceOfflineMode)
        {
            setPlayerValues(massValue, obj);
        }
    }
         

    /// <summary>
    /// Borrows the next object from the GameManager.mee.dummyPlayers pool in turn, wrapping to 0
    /// after the last (with 5 objects, index 4 is followed by 0). It gives that object the eaten
    /// food's sprite and position, sends it toward this enemy, and switches it off after 0.2 s.
    /// </summary>
    void setFoodPickup(GameObject obj, Sprite spriteImg)
    {
        GameManager.mee.dummyPlayerIndex++;
        if (GameManager.mee.dummyPlayerIndex > GameManager.mee.dummyPlayers.Length - 1)
            GameManager.mee.dummyPlayerIndex = 0;
        
            GameManager.mee.dummyPlayers[GameManager.mee.dummyPlayerIndex].SetActive(true);            
            GameManager.mee.dummyPlayers[GameManager.mee.dummyPlayerIndex].transform.localPosition = obj.transform.localPosition;
            GameManager.mee.dummyPlayers[GameManager.mee.dummyPlayerIndex].GetComponent<SpriteRenderer>().sprite = spriteImg;
            GameManager.mee.dummyPlayers[GameManager.mee.dummyPlayerIndex].GetComponent<dummyPlayer>().isMoveToPlayer = true;
            GameManager.mee.dummyPlayers[GameManager.mee.dummyPlayerIndex].GetComponent<dummyPlayer>().targetPlayer = gameObject;
            GameManager.mee.dummyPlayers[GameManager.mee.dummyPlayerIndex].GetComponent<dummyPlayer>().Invoke("deActive", 0.2f);
        
    }

    /// <summary>
    /// Eats obj when it is strictly lighter, gaining 5 plus a fifth of its mass rounded down, so a
    /// victim of 23 adds 9. The victim leaves food behind through generateFoodForDie and slides
    /// into this enemy through fadeOutEnemy. Speed is refreshed either way, and equal masses eat
    /// nothing.
    /// </summary>
    public void samePlayersCollisionResponse(GameObject obj)
    {
        removeNearObj();
        if (obj.GetComponent<enemyController>().mass < mass)
        {
            int massGain = 5 + (obj.GetComponent<enemyController>().mass / 5);
            mass += massGain;
            setPlayerMass();
            setScaleValue();
            transform.localScale = Vector3.one * defalutScaleValue;
            GameManager.mee.generateFoodForDie(obj);
            obj.GetComponent<enemyController>().fadeOutEnemy(gameObject);
        }
        setSpeedValue();
    }

    /// <summary>
    /// massValue 1 with tag food or foodType2 eats one food: the pickup is hidden, a flying sprite
    /// shows it being collected, and mass grows by one. massValue 5 applies the same
    /// enemy-eats-enemy rule as samePlayersCollisionResponse. Other combinations only refresh the
    /// speed.
    /// </summary>
    public void setPlayerValues(int massValue, GameObject obj)
    {
        if (massValue == 1 && obj.tag == "food")
        {
            obj.SetActive(false);

            setFoodPickup(obj, obj.GetComponent<SpriteRenderer>().sprite);
            mass += massValue;
            setPlayerMass();
            setScaleValue();
            transform.localScale = Vector3.one * defalutScaleValue;
            // Food is handed back through its foodPickUp component, while foodType2 goes back
            // through the pooling system's DestroyAPS.
            obj.GetComponent<foodPickUp>().pickedUp();
        }
        else if (massValue == 1 && obj.tag == "foodType2")
        {
            obj.SetActive(false);

            setFoodPickup(obj, obj.GetComponent<SpriteRenderer>().sprite);
            mass += massValue;
            setPlayerMass();
            setScaleValue();
            transform.localScale = Vector3.one * defalutScaleValue;
            PoolingSystemExtensions.DestroyAPS(obj);
        }        
        else if (massValue == 5)
        {
            removeNearObj();
            if (obj.GetComponent<enemyController>().mass < mass)
            {
                int massGain = 5 + (obj.GetComponent<enemyController>().mass / 5);
                mass += massGain;
                setPlayerMass();
                setScaleValue();
                transform.localScale = Vector3.one * defalutScaleValue;
                GameManager.mee.generateFoodForDie(obj);
                obj.GetComponent<enemyController>().fadeOutEnemy(gameObject);
            }
        }

        setSpeedValue();
    }
    /// <summary>
    /// Reapplies the stored scale and recomputes speed without changing mass.
    /// </summary>
    public void setPlayerValueMultiPlayer()
    {
        transform.localScale = Vector3.one * defalutScaleValue;
        setSpeedValue();
    }
    /// <summary>
    /// Runs 5 s after a booster pickup; FixedUpdate then fades the bonus out.
    /// </summary>
    void resetFidgetSpeed()
    {
        setFidgetToNormalSpeed = true;
        boosterEffect.SetActive(false);
    }
    #endregion
}
