/*
 * Spawns the local player when a room is joined. It schedules the AI start, then after a short
 * delay picks a random free point inside GameManager's Min–Max area and instantiates the first
 * prefab there. In offline mode it also scatters the food particles. Awake stores the instance in
 * mee, so other code reaches it through that static field.
 */
using UnityEngine;

public class OnJoinedInstantiate : MonoBehaviour
{
    public Transform SpawnPosition;

    // <summary>The prefabs to instantiate for the player</summary>
    public GameObject[] PrefabsToInstantiate;


    /// <summary>
    /// Set in Awake, so if several instances exist it holds whichever awoke last.
    /// </summary>
    public static OnJoinedInstantiate mee;

    /// <summary>
    /// Layers checked by generatePos; any collider on them inside the 20x20 box around a candidate
    /// point rejects that point.
    /// </summary>
    public LayerMask otherPlayerMask;
    /// <summary>
    /// Retry counter for generatePos, reset to 0 by OnJoinedRoom before each scheduled spawn.
    /// </summary>
    int repeatCount;
    int loopCheckCount;


    private void Awake()
    {
        mee = this;
        
    }



    public float PositionOffset = 10f;  // To offset the spawned position of each prefab

    // <summary>Called when the local player joined the room. Starts the AI and spawns the player.</summary>
    public void OnJoinedRoom()
    {

        if (this.PrefabsToInstantiate != null)
        {
            foreach (GameObject prefab in this.PrefabsToInstantiate)
            {
                Vector3 spawnPosition = Vector3.up;


                if (SpawnPosition != null)
                {
                    spawnPosition = SpawnPosition.position;
                }

                Vector3 randomDirection = Random.insideUnitSphere;
                randomDirection.y = 0f;
                randomDirection = randomDirection.normalized;

                Vector3 offsetPosition = spawnPosition + PositionOffset * randomDirection;
                offsetPosition.z = 0f;

              // Online modes wait 3.5 seconds before starting the AI, while offline challenge mode
              // starts it at once.
              if(GameManager.challengeModeType != GameManager.challengeMode_Type.Offline)
                {
                    Invoke("callToStartAI", 3.5f);
                }
              else
                {
                    callToStartAI();
                }


                repeatCount = 0;
                // Each loop pass schedules its own spawn, so an array of two prefabs yields two
                // players, but every spawn instantiates PrefabsToInstantiate[0].
                Invoke("generatePos", 0.3f);

               


            }

            if(GameManager.isOfflineMode)
            {
                 Invoke("GenerateFood", 0f);

            }

        }
    }

    void callToStartAI()
    {
        Debug.Log("callToStartAI");
        GameManager.mee.startAI();
    }

    void generatePos()
    {

        Vector3 offsetPosition = new Vector3(Random.Range(GameManager.mee.Min.x, GameManager.mee.Max.x ), Random.Range(GameManager.mee.Min.y, GameManager.mee.Max.y), 0f) ;

        Collider2D[] objsInRange = Physics2D.OverlapBoxAll(offsetPosition, new Vector3(20f, 20f, 0f), 0f, otherPlayerMask);
        // After 100 retries the point is accepted even if occupied, so at most 101 points are
        // tried, each through a recursive call.
        if (objsInRange.Length != 0 && repeatCount < 100)
        {
            repeatCount++;
            generatePos();
        }
       


        else
        {
            GameObject playerObj = Instantiate(PrefabsToInstantiate[0], offsetPosition, Quaternion.identity);

            GameManager.mee.myPlayerList.Add(playerObj);
            // playerNo is incremented before naming, so with playerNo at 0 the object becomes
            // "player1".
            GameManager.playerNo++;
            camFallower.mee.setCamPos();
            GameManager.mee.loadingImg.SetActive(false);
            playerObj.name = "player" + GameManager.playerNo;
            playerObj.transform.SetParent(GameManager.mee.playerParent.transform);


            // A chosen profile picture takes priority over the selected fidget image.
            if (GameManager.MySelectedProfilePic != null)
            {
                playerObj.GetComponent<playerController>().playerQuad.GetComponent<MeshRenderer>().material.mainTexture = GameManager.MySelectedProfilePic.texture;
            }

            else
            {
                playerObj.GetComponent<playerController>().playerQuad.GetComponent<MeshRenderer>().material.mainTexture = GameManager.mee.fidgetImgs[GameManager.selectedFidgetIndex].texture;
            }

            // Moving the quad, name and arrow under playerParent takes them out of the player's
            // hierarchy, so they no longer follow its transform automatically.
            playerObj.GetComponent<playerController>().playerQuad.transform.SetParent(GameManager.mee.playerParent.transform); //Set Player Parent for all child object. 
            playerObj.GetComponent<playerController>().playerNameParent.transform.SetParent(GameManager.mee.playerParent.transform);
            playerObj.GetComponent<playerController>().playerDirectionArrow.transform.SetParent(GameManager.mee.playerParent.transform);




        }
           

        

    }
    Vector3 myFoodPos;
    public void GenerateFood()
    {

        int foodCount = GameManager.mee.FoodParticleParent.transform.childCount;

        for (int i = 0; i < foodCount; i++)
        {

            GameManager.mee.FoodParticleParent.transform.GetChild(i).gameObject.SetActive(true);
            // This is assigned as localPosition, so Min–Max is read in FoodParticleParent's local
            // space here, whereas generatePos uses it in world space.
            myFoodPos = new Vector3(Random.Range(GameManager.mee.Min.x, GameManager.mee.Max.x), Random.Range(GameManager.mee.Min.y, GameManager.mee.Max.y), 0f);
            // Each food item gets a uniform scale between 0.6 and 1.1.
            GameManager.mee.FoodParticleParent.transform.GetChild(i).localScale  = Vector3.one * Random.Range(0.6f, 1.1f);
           GameManager.mee.FoodParticleParent.transform.GetChild(i).localPosition = myFoodPos;


        }

    }
   
}
