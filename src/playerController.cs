using UnityEngine;

// The local player. Nothing in these files moves it.
public class playerController : MonoBehaviour
{
    public static playerController mee;
    public int mass;
    public GameObject playerQuad;
    public GameObject playerNameParent;
    public GameObject playerDirectionArrow;

    void Awake()
    {
        mee = this;
    }
}
