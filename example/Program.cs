// The engine's part: loads the arena scene, runs it for the seconds given (60 otherwise) and prints
// about once a second what the screen shows. Then it opens the challenge-friends list, with the
// friends named after the seconds (three made-up ones otherwise), and uses it as a player would.
using System;
using System.Globalization;
using System.Linq;
using Facebook.Unity;
using FBPicture;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 60f;
        SceneBuilder.Build();
        Engine.Load();
        for (float shown = 0f; shown < seconds; shown += 1f)
        {
            Engine.Run(Math.Min(1f, seconds - shown));
            Console.WriteLine("-- " + Engine.time.ToString("F0", CultureInfo.InvariantCulture) + " s");
            foreach (GameObject player in GameManager.mee.myPlayerList)
                Console.WriteLine("  " + player.name + "  mass " + player.GetComponent<playerController>().mass + "  at " + player.transform.position);
            foreach (GameObject blob in GameManager.mee.playersListLB)
            {
                enemyController ec = blob.GetComponent<enemyController>();
                Console.WriteLine("  " + ec.playerNameTxtObj.GetComponent<TextMesh>().text + "  mass " + ec.playerMassTxtObj.GetComponent<TextMesh>().text + "  at " + blob.transform.position);
            }
        }

        // As Facebook's invitable-friends answer would fill it.
        string[] friends = args.Length > 1 ? args.Skip(1).ToArray() : new[] { "Alice", "Bruno", "Chen" };
        foreach (string friend in friends)
            Util.InvitableFriends.Add(new InvitableFriend { ID = "fb-" + friend.ToLowerInvariant(), FirstName = friend });
        InviteListControllerForFB list = InviteListControllerForFB.mee;
        User("opens the challenge list", () =>
        {
            list.gameObject.SetActive(true);
            list.CreateOrUpdateListWithData();
        });
        User("clicks invite with nothing selected", list.inviteNowclick);
        User("turns select-all on and clicks invite, signed out", () =>
        {
            list.selectAllandd.isOn = true;
            list.inviteNowclick();
        });
        User("signs in and clicks invite", () =>
        {
            FB.IsLoggedIn = true;
            list.inviteNowclick();
        });
        User("opens the challenge list again", list.CreateOrUpdateListWithData);
    }

    // One step of the player's, a second after the last, then what the list shows.
    static void User(string step, Action act)
    {
        Engine.Run(1f);
        Console.WriteLine("-- the player " + step);
        act();
        Text toast = AdManager.instance.toastText;
        Console.WriteLine("  toast: " + (toast.gameObject.activeInHierarchy ? toast.text : "(none)"));
        Transform strips = InviteListControllerForFB.mee._Parentobj.transform;
        for (int i = 0; i < strips.childCount; i++)
        {
            Mainstripdetails strip = strips.GetChild(i).GetComponent<Mainstripdetails>();
            Console.WriteLine("  " + strip.myData.FirstName + "  toggle " + (strip.Togglesbtn.gameObject.activeInHierarchy ? (strip.Togglesbtn.isOn ? "shown, on" : "shown, off") : "hidden"));
        }
    }
}
