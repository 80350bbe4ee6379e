// Stand-in for iTween, the tween library: Hash, and FadeTo, which moves the alpha of the target's
// material colour to "alpha" over "time" seconds.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Material material;
    float from, to, time, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.material = target.GetComponent<MeshRenderer>().material;
        tween.from = tween.material.color.a;
        tween.to = Convert.ToSingle(args["alpha"]);
        tween.time = Convert.ToSingle(args["time"]);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        Color color = material.color;
        color.a = from + (to - from) * Math.Min(1f, elapsed / time);
        material.color = color;
        if (elapsed >= time)
            Destroy(this);
    }
}
