using UnityEngine;

public class foodPickUp : MonoBehaviour
{
    // Pickups are reused: the picked-up one comes back at a random point of the arena.
    public void pickedUp()
    {
        transform.localPosition = new Vector3(Random.Range(GameManager.mee.Min.x, GameManager.mee.Max.x), Random.Range(GameManager.mee.Min.y, GameManager.mee.Max.y), 0f);
        gameObject.SetActive(true);
    }
}
