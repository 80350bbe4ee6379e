using UnityEngine;

// The eaten piece, flying into the one that ate it.
public class dummyPlayer : MonoBehaviour
{
    public bool isMoveToPlayer;
    public GameObject targetPlayer;

    void Update()
    {
        if (isMoveToPlayer && targetPlayer != null)
            transform.position = Vector3.Lerp(transform.position, targetPlayer.transform.position, Time.deltaTime * 10f);
    }

    public void deActive()
    {
        isMoveToPlayer = false;
        gameObject.SetActive(false);
    }
}
