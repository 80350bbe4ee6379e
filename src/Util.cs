using System.Collections.Generic;
using UnityEngine;

namespace FBPicture
{
    public class InvitableFriend
    {
        public string ID;
        public string FirstName;
        public Sprite myPic;
        public bool isInvitableNow;
    }

    public static class Util
    {
        // Filled from Facebook's invitable-friends answer.
        public static List<InvitableFriend> InvitableFriends = new List<InvitableFriend>();
    }
}
