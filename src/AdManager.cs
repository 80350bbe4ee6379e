using UnityEngine;
using UnityEngine.UI;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;
    public Text toastText;

    void Awake()
    {
        instance = this;
    }

    // Shows the message for two seconds.
    public void ShowToast(string message)
    {
        toastText.text = message;
        toastText.gameObject.SetActive(true);
        CancelInvoke("hideToast");
        Invoke("hideToast", 2f);
    }

    void hideToast()
    {
        toastText.gameObject.SetActive(false);
    }
}
