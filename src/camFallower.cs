using UnityEngine;

public class camFallower : MonoBehaviour
{
    public static camFallower mee;

    void Awake()
    {
        mee = this;
    }

    // Puts the camera over the local player, keeping its own depth.
    public void setCamPos()
    {
        Vector3 playerPos = playerController.mee.transform.position;
        transform.position = new Vector3(playerPos.x, playerPos.y, transform.position.z);
    }
}
