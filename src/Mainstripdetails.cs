using System;
using UnityEngine;
using UnityEngine.UI;
using FBPicture;

// One strip of the challenge-friends list.
public class Mainstripdetails : MonoBehaviour
{
    public InvitableFriend myData;
    public Image Profilepicimg;
    public Toggle Togglesbtn;

    void Awake()
    {
        Togglesbtn.onValueChanged.AddListener(toggleValueChanged);
    }

    void toggleValueChanged(bool isOn)
    {
        myData.isInvitableNow = isOn;
    }

    public void Setdata(InvitableFriend friend)
    {
        myData = friend;
        // The list's Dummysprite stands in while the friend's picture has not come.
        Profilepicimg.sprite = friend.myPic != null ? friend.myPic : InviteListControllerForFB.mee.Dummysprite;
        checkDateSent();
    }

    public void checkDateSent()
    {
        // HandleResult stores the time of a challenge under the friend's ID, in the current
        // culture's format. The toggle stays hidden for a day after it.
        bool isSentToday = PlayerPrefs.HasKey(myData.ID) && DateTime.Now - DateTime.Parse(PlayerPrefs.GetString(myData.ID)) < TimeSpan.FromDays(1);
        Togglesbtn.gameObject.SetActive(!isSentToday);
    }
}
