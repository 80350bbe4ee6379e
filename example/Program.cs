// The engine's part: loads the arena scene, runs it for the seconds given (60 otherwise) and prints
// about once a second what the screen shows.
using System;
using System.Globalization;
using UnityEngine;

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
    }
}
