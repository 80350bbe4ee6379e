using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public enum challengeMode_Type
    {
        Offline
    }

    public static GameManager mee;

    // The game these files make is the offline one.
    public static bool isOfflineMode = true;
    public static bool isForceOfflineMode;
    public static bool startWithBigSize;
    public static int playerNo;
    public static Sprite MySelectedProfilePic;
    public static int selectedFidgetIndex;
    public static challengeMode_Type challengeModeType;

    public Vector2 Min, Max;
    public Sprite[] fidgetImgs;
    public Sprite[] onlineFaceImgs;
    public string[] offlinePlayerNamesListNew;
    public string[] onlinePlayerNamesListNew;
    public int fidgetInitialSpeed;
    public float scaleIncrementValue;
    public float maxScaleValue;
    public int splitActiveCount;
    public int splitCombineCount;
    public int AIPlayerCount;
    public GameObject AIPlayerPrefab;
    public GameObject AIPlayers_Parent;
    public GameObject playerParent;
    public GameObject FoodParticleParent;
    public GameObject foodType2Prefab;
    public GameObject[] dummyPlayers;
    public GameObject loadingImg;

    public List<List<GameObject>> enemyPlayerList = new List<List<GameObject>>();
    // Starts at -1 so the first group that setPlayerIndex appends gets index 0.
    public int lastEnemyPlayerIndex = -1;
    public int dummyPlayerIndex;
    public List<GameObject> playersListLB = new List<GameObject>();
    public List<int> AIPlayerIndexs = new List<int>();
    public List<GameObject> myPlayerList = new List<GameObject>();

    void Awake()
    {
        mee = this;
    }

    void Start()
    {
        // The network layer is not part of these files, so the offline game is joined here.
        OnJoinedInstantiate.mee.OnJoinedRoom();
    }

    public void startAI()
    {
        for (int i = 0; i < AIPlayerCount; i++)
        {
            GameObject AIPlayer = Instantiate(AIPlayerPrefab);
            AIPlayer.transform.SetParent(AIPlayers_Parent.transform);
        }
    }

    public void generateFoodForDie(GameObject obj)
    {
        // A fifth of the eaten mass is scattered around it as foodType2 pieces from the pool.
        for (int i = 0; i < obj.GetComponent<enemyController>().mass / 5; i++)
        {
            Vector3 foodPos = obj.transform.position + Random.insideUnitSphere * 3f;
            foodPos.z = 0f;
            foodType2Prefab.InstantiateAPS(foodPos);
        }
    }
}
