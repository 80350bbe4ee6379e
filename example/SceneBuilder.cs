// The host's part: builds the objects and prefabs that the arena's scene file would hold, with blank
// placeholder sprites for the art. Engine.Load then wakes them.
using UnityEngine;
using UnityEngine.UI;

public static class SceneBuilder
{
    public const int playerLayer = 8, enemyLayer = 9, foodLayer = 10;
    static readonly string[] names = { "Spinny", "Whirl", "Gyro", "Twirl", "Rotor", "Vortex" };

    public static void Build()
    {
        Sprite[] faces = new Sprite[names.Length];
        for (int i = 0; i < faces.Length; i++)
            faces[i] = Blank("face" + i);
        Sprite foodSprite = Blank("food");

        GameManager gm = Make("GameManager", null).AddComponent<GameManager>();
        gm.Min = new Vector2(-40f, -40f);
        gm.Max = new Vector2(40f, 40f);
        gm.fidgetImgs = faces;
        gm.onlineFaceImgs = faces;
        gm.offlinePlayerNamesListNew = names;
        gm.onlinePlayerNamesListNew = names;
        gm.fidgetInitialSpeed = 300;
        gm.scaleIncrementValue = 0.01f;
        gm.maxScaleValue = 3f;
        gm.splitActiveCount = 20;
        gm.splitCombineCount = 50;
        gm.AIPlayerCount = 8;
        gm.AIPlayers_Parent = Make("AIPlayers", null);
        gm.playerParent = Make("Players", null);
        gm.loadingImg = Make("LoadingImage", null);
        gm.FoodParticleParent = Make("Food", null);
        for (int i = 0; i < 150; i++)
            Pickup("food", gm.FoodParticleParent, foodSprite).AddComponent<foodPickUp>();
        gm.foodType2Prefab = Engine.MakePrefab(Pickup("foodType2", null, foodSprite));
        for (int i = 1; i <= 3; i++)
        {
            Pickup("SpeedBooster" + i, null, foodSprite).AddComponent<SpeedBooster>().transform.position = new Vector3(-30f + 20f * i, 25f, 0f);
            Pickup("coin", null, foodSprite).AddComponent<coinController>().transform.position = new Vector3(-30f + 20f * i, -25f, 0f);
        }
        gm.dummyPlayers = new GameObject[5];
        for (int i = 0; i < gm.dummyPlayers.Length; i++)
        {
            gm.dummyPlayers[i] = Make("DummyPlayer", null);
            gm.dummyPlayers[i].AddComponent<SpriteRenderer>();
            gm.dummyPlayers[i].AddComponent<dummyPlayer>();
            gm.dummyPlayers[i].SetActive(false);
        }
        gm.AIPlayerPrefab = Engine.MakePrefab(AIPlayer());

        Make("Main Camera", null).AddComponent<camFallower>().transform.position = new Vector3(0f, 0f, -10f);
        OnJoinedInstantiate network = Make("Network", null).AddComponent<OnJoinedInstantiate>();
        network.PrefabsToInstantiate = new GameObject[] { Engine.MakePrefab(Player()) };
        network.otherPlayerMask = (1 << playerLayer) | (1 << enemyLayer);

        AdManager ads = Make("AdManager", null).AddComponent<AdManager>();
        ads.toastText = Make("Toast", ads.gameObject).AddComponent<Text>();
        ads.toastText.gameObject.SetActive(false);

        InviteListControllerForFB list = Make("InviteList", null).AddComponent<InviteListControllerForFB>();
        list.Dummysprite = Blank("dummy");
        list._Parentobj = Make("Content", list.gameObject);
        Mainstripdetails strip = Make("Strip", list.gameObject).AddComponent<Mainstripdetails>();
        strip.Profilepicimg = Make("Picture", strip.gameObject).AddComponent<Image>();
        strip.Togglesbtn = Make("Toggle", strip.gameObject).AddComponent<Toggle>();
        strip.gameObject.SetActive(false);
        list._Mainstripobj = strip.gameObject;
        list.selectAllandd = Make("SelectAll", list.gameObject).AddComponent<Toggle>();
        list.selectAllandd.onValueChanged.AddListener(isOn => list.selectAllAndDeselect());
    }

    static GameObject AIPlayer()
    {
        GameObject ai = Body("AIPlayer", "Enemy", enemyLayer);
        enemyController ec = ai.AddComponent<enemyController>();
        ec.playerQuad = Make("Quad", ai);
        ec.playerQuad.AddComponent<MeshRenderer>();
        ec.playerQuad.AddComponent<loopRotate>();
        ec.playerNameParent = Make("NameParent", ai);
        ec.playerNameTxtObj = Make("Name", ec.playerNameParent);
        ec.playerNameTxtObj.AddComponent<TextMesh>();
        ec.playerMassTxtObj = Make("Mass", ec.playerNameParent);
        ec.playerMassTxtObj.AddComponent<TextMesh>();
        ec.AICheckCollider = Make("AICheckCollider", ai);
        ec.dummyPlayerHead = Make("Head", ai);
        ec.boosterEffect = Make("BoosterEffect", ai);
        ec.playerMask = (1 << playerLayer) | (1 << enemyLayer);
        ec.foodMask = 1 << foodLayer;
        ec.onlyPlayerMask = 1 << playerLayer;
        return ai;
    }

    static GameObject Player()
    {
        GameObject player = Body("Player", "Player", playerLayer);
        playerController pc = player.AddComponent<playerController>();
        pc.mass = 10;
        pc.playerQuad = Make("Quad", player);
        pc.playerQuad.AddComponent<MeshRenderer>();
        pc.playerNameParent = Make("NameParent", player);
        pc.playerDirectionArrow = Make("Arrow", player);
        return player;
    }

    static GameObject Body(string name, string tag, int layer)
    {
        GameObject body = Make(name, null);
        body.tag = tag;
        body.layer = layer;
        body.transform.localScale = Vector3.one * 0.3f;
        body.AddComponent<CircleCollider2D>().radius = 2f;
        return body;
    }

    static GameObject Pickup(string tag, GameObject parent, Sprite sprite)
    {
        GameObject pickup = Make(tag, parent);
        pickup.tag = tag;
        pickup.layer = foodLayer;
        CircleCollider2D collider = pickup.AddComponent<CircleCollider2D>();
        collider.isTrigger = true;
        pickup.AddComponent<SpriteRenderer>().sprite = sprite;
        return pickup;
    }

    static GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go;
    }

    static Sprite Blank(string name)
    {
        return new Sprite { name = name, texture = new Texture2D { name = name } };
    }
}
