/*
 * Builds the invite list from Util.InvitableFriends, one Mainstripdetails strip per friend, then
 * works it through its toggles and inviteNowclick. Each test reads the result from the toast text,
 * from which strips' toggles stay visible, and from which friend IDs gain a PlayerPrefs key.
 * FB.IsLoggedIn is false while the list is built and is set true before the invite in the tests
 * that expect a sent or empty-selection toast.
 */
using System;
using System.Linq;
using Facebook.Unity;
using FBPicture;
using UnityEngine;
using Xunit;

public class FriendsTests
{
    /// <summary>
    /// The smallest request result that can be handed to the private HandleResult by reflection.
    /// </summary>
    class Answer : IAppRequestResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
    }

    // The list opened as its button opens it, one strip a friend.
    static Mainstripdetails[] Open(params string[] names)
    {
        Arena.Load(0.1f);
        FB.IsLoggedIn = false;
        Util.InvitableFriends.Clear();
        foreach (string name in names)
            Util.InvitableFriends.Add(new InvitableFriend { ID = "id-" + name, FirstName = name });
        InviteListControllerForFB.mee.gameObject.SetActive(true);
        InviteListControllerForFB.mee.CreateOrUpdateListWithData();
        Transform strips = InviteListControllerForFB.mee._Parentobj.transform;
        return Enumerable.Range(0, strips.childCount).Select(i => strips.GetChild(i).GetComponent<Mainstripdetails>()).ToArray();
    }

    static string Toast()
    {
        // Gives null while the toast is hidden, so an assertion on its text fails if no toast was
        // shown.
        return AdManager.instance.toastText.gameObject.activeInHierarchy ? AdManager.instance.toastText.text : null;
    }

    [Fact]
    public void SentChallengeHidesOnlyTheSelectedFriendsForADay()
    {
        Mainstripdetails[] strips = Open("Ann", "Bob", "Cy");
        Assert.Same(InviteListControllerForFB.mee.Dummysprite, strips[0].Profilepicimg.sprite);
        // Selecting all and then unticking Bob leaves Ann and Cy chosen. After the send only their
        // toggles are hidden, every toggle is off, only their IDs are stored, and rebuilding the
        // list keeps them hidden.
        InviteListControllerForFB.mee.selectAllandd.isOn = true;
        strips[1].Togglesbtn.isOn = false;
        FB.IsLoggedIn = true;
        InviteListControllerForFB.mee.inviteNowclick();

        Assert.Equal("Challenge sent..!", Toast());
        Assert.Equal(new[] { false, true, false }, strips.Select(s => s.Togglesbtn.gameObject.activeInHierarchy));
        Assert.All(strips, s => Assert.False(s.Togglesbtn.isOn || s.myData.isInvitableNow));
        Assert.False(InviteListControllerForFB.mee.selectAllandd.isOn);
        Assert.Equal(new[] { true, false, true }, strips.Select(s => PlayerPrefs.HasKey(s.myData.ID)));
        InviteListControllerForFB.mee.CreateOrUpdateListWithData();
        Assert.Equal(new[] { false, true, false }, strips.Select(s => s.Togglesbtn.gameObject.activeInHierarchy));
        // Backdating Ann's stored time by two days makes the rebuilt list show her toggle again.
        PlayerPrefs.SetString("id-Ann", DateTime.Now.AddDays(-2).ToString());
        InviteListControllerForFB.mee.CreateOrUpdateListWithData();
        Assert.True(strips[0].Togglesbtn.gameObject.activeInHierarchy);
    }

    [Fact]
    public void EmptySelectionOnlyToasts()
    {
        Mainstripdetails[] strips = Open("Ann", "Bob");
        FB.IsLoggedIn = true;
        InviteListControllerForFB.mee.inviteNowclick();
        Assert.Equal("Please select friends to Challenge..!", Toast());
        Assert.All(strips, s => Assert.False(PlayerPrefs.HasKey(s.myData.ID)));
        Assert.All(strips, s => Assert.True(s.Togglesbtn.gameObject.activeInHierarchy));
    }

    [Fact]
    public void ErrorAndCancelledAnswersToastAndLeaveTheToggles()
    {
        Mainstripdetails[] strips = Open("Ann", "Bob");
        strips[0].Togglesbtn.isOn = true;
        // With FB.IsLoggedIn left false, the invite gives the error toast; a cancelled answer
        // gives its own toast. Neither outcome touches Ann's toggle or stores her ID.
        InviteListControllerForFB.mee.inviteNowclick();
        Assert.Equal("Challenge error..!", Toast());
        Arena.Call(InviteListControllerForFB.mee, "HandleResult", new Answer { Cancelled = true, RawResult = "{}" });
        Assert.Equal("Challenge cancelled..!", Toast());
        Assert.True(strips[0].Togglesbtn.isOn && strips[0].Togglesbtn.gameObject.activeInHierarchy && strips[0].myData.isInvitableNow);
        Assert.False(PlayerPrefs.HasKey("id-Ann"));
    }
}
