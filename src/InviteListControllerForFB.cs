/*
 * Builds a scrolling list of friend rows from Util.InvitableFriends and sends a Facebook app
 * request to the friends marked invitable. CreateOrUpdateListWithData creates the rows once and
 * refreshes them on later calls. inviteNowclick gathers the friend IDs into myIDs and hands
 * HandleResult to FB.AppRequest as its callback. On a successful result, HandleResult reads that
 * same myIDs list to hide the toggles of the invited friends and save the time they were sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using FBPicture;

public class InviteListControllerForFB : MonoBehaviour
{
    public GameObject _Mainstripobj, _Parentobj;
    public Sprite Dummysprite;

    /// <summary>
    /// Holds the instance whose Awake ran most recently, so other code can reach this controller
    /// without a reference.
    /// </summary>
    public static InviteListControllerForFB mee;
    public Toggle selectAllandd;
    private List<Mainstripdetails> allMyStrips;
    /// <summary>
    /// Filled by the latest inviteNowclick and read later by HandleResult, so a second send before
    /// the first callback replaces the IDs it will mark.
    /// </summary>
    private List<string> myIDs;

    /// <summary>
    /// Built by HandleResult for each outcome and written to the log at its end.
    /// </summary>
    private string LastResponse = string.Empty;
    
    private string Status = string.Empty;
    void Awake()
    {
        mee = this;        
    }
    void Start()
    {
        // The panel starts hidden and stays hidden until other code activates it.
        this.gameObject.SetActive(false);
    }

    public void CreateOrUpdateListWithData()
    {
         
        // Rows are created only on the first call; later calls just refresh the existing rows and
        // never add or remove any.
        if (allMyStrips == null)
        {
            allMyStrips = new List<Mainstripdetails>();
            for (int i = 0; i < Util.InvitableFriends.Count; i++)
            {
                var newObj = Instantiate(_Mainstripobj);
                newObj.transform.localScale = Vector3.one;
                newObj.transform.localPosition = Vector3.zero;
                newObj.transform.SetParent(_Parentobj.transform);
                var stripobj = newObj.GetComponent<Mainstripdetails>();
                stripobj.Setdata(Util.InvitableFriends[i]);
                allMyStrips.Add(stripobj);
                newObj.SetActive(true);
            }   
        }
        else
        {
            foreach (var item in allMyStrips)
            {
                // Copies the sprite currently held in the friend's data, so a picture that arrives
                // after the row was built still appears.
                item.Profilepicimg.sprite = item.myData.myPic;
                item.checkDateSent();
            }
        }
     
    }


    public void selectAllAndDeselect()
    {
        if (allMyStrips != null)
        {
            foreach (var item in allMyStrips)
            {
                // Before the first build there are no rows, so the master toggle changes nothing.
                item.Togglesbtn.isOn = selectAllandd.isOn;
            }
        }
    }

    public void inviteNowclick()
    {
        myIDs = new List<string>();
        // The selection comes from each friend's isInvitableNow flag, not from reading the row
        // toggles here.
        for (int i = 0; i < Util.InvitableFriends.Count; i++)
        {
            if (Util.InvitableFriends[i].isInvitableNow)
            {
                Debug.Log("Inviting=" + Util.InvitableFriends[i].FirstName);
                myIDs.Add(Util.InvitableFriends[i].ID);
            }
        }

        // With no one selected, a toast is shown and no request is made.
        if (myIDs.Count == 0)
        {
            AdManager.instance.ShowToast("Please select friends to Challenge..!");
            return;
        }


        FB.AppRequest(
            "Come and join Friends.IO, Can you beat me..?",
            OGActionType.SEND,
            null,
            myIDs,
            null,
            "Friend Challenge",
            HandleResult);
    }



    /// <summary>
    /// Outcomes are checked in order: null, error, cancelled, non-empty raw result as success,
    /// otherwise empty.
    /// </summary>
    protected void HandleResult(IResult result)
    {
        if (result == null)
        {
            this.LastResponse = "Null Response\n";
            Debug.Log(LastResponse);
            return;
        }

        // Some platforms return the empty string instead of null.
        if (!String.IsNullOrEmpty(result.Error))
        {
            this.Status = "Error - Check log for details";

            this.LastResponse = "Error Response:\n" + result.Error;
            AdManager.instance.ShowToast("Challenge error..!");
        }
        else if (result.Cancelled)
        {
            this.Status = "Cancelled - Check log for details";
            this.LastResponse = "Cancelled Response:\n" + result.RawResult;
            AdManager.instance.ShowToast("Challenge cancelled..!");
        }
        else if (!String.IsNullOrEmpty(result.RawResult))
        {
            this.Status = "Success - Check log for details";
            this.LastResponse = "Success Response:\n" + result.RawResult;
            AdManager.instance.ShowToast("Challenge sent..!");
            // The master toggle and every row toggle are reset before the sent rows are marked.
            selectAllandd.isOn = false;
            if (allMyStrips != null)
            {
                foreach (var item in allMyStrips)
                {
                    item.Togglesbtn.isOn = false;
                }
                if (myIDs != null)
                {
                    foreach (var id in myIDs)
                    {
                        Debug.Log("sentsettdone=" + id);
                        // Each sent ID is compared with every row; for example, 3 IDs and 50 rows
                        // make 150 comparisons.
                        foreach (var strip in allMyStrips)
                        {
                            if (strip.myData.ID == id)
                            {
                                strip.Togglesbtn.gameObject.SetActive(false);
                                // The key is the friend's ID, so friends who share a first name
                                // keep their own times. The time is stored in the current
                                // culture's format.
                                PlayerPrefs.SetString(strip.myData.ID, DateTime.Now.ToString());
                            }
                        }
                    }
                }
            }
            
        }
        else
        {
            // An empty raw result shows no toast and leaves the rows and saved times unchanged.
            this.LastResponse = "Empty Response\n";
        }

        Debug.Log("App Requests=" + "LastResponse=" + LastResponse);
    }
}
