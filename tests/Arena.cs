using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The scene is static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Arena
{
    const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // The example's scene, loaded anew with a seeded generator and run for the given seconds.
    public static void Load(float seconds, int seed = 1)
    {
        Engine.Clear();
        Random.InitState(seed);
        SceneBuilder.Build();
        Engine.Load();
        Engine.Run(seconds);
    }

    public static enemyController AI(int index)
    {
        return GameManager.mee.playersListLB[index].GetComponent<enemyController>();
    }

    // The active pickups of the scene with the tag (any tag for null), found as the AI finds food.
    public static GameObject[] Pickups(string tag)
    {
        return Physics2D.OverlapBoxAll(new Vector2(0f, 0f), new Vector2(1000f, 1000f), 0f, 1 << SceneBuilder.foodLayer).Where(c => tag == null || c.gameObject.tag == tag).Select(c => c.gameObject).ToArray();
    }

    public static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, all).Invoke(target, args);
    }

    public static object Field(object target, string field)
    {
        return target.GetType().GetField(field, all).GetValue(target);
    }
}
