using UnityEngine;

public class loopRotate : MonoBehaviour
{
    public float speed;

    void Update()
    {
        // Spins about z at speed degrees a second.
        transform.eulerAngles = new Vector3(0f, 0f, transform.eulerAngles.z + speed * Time.deltaTime);
    }
}
