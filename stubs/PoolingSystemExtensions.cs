// Stand-in for the pooling asset: pieces are taken out of a pool and put back in it (inactive,
// ready for reuse) instead of being made and destroyed each time.
using System.Collections.Generic;
using UnityEngine;

public static class PoolingSystemExtensions
{
    static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
    static readonly Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();

    public static GameObject InstantiateAPS(this GameObject prefab, Vector3 position)
    {
        GameObject piece = null;
        if (pools.TryGetValue(prefab, out Stack<GameObject> pool))
            while (piece == null && pool.Count > 0)
                piece = pool.Pop();
        if (piece == null)
        {
            piece = Object.Instantiate(prefab);
            prefabOf[piece] = prefab;
        }
        piece.transform.position = position;
        piece.SetActive(true);
        return piece;
    }

    public static void DestroyAPS(this GameObject piece)
    {
        piece.SetActive(false);
        if (!prefabOf.TryGetValue(piece, out GameObject prefab))
            return;
        if (!pools.ContainsKey(prefab))
            pools[prefab] = new Stack<GameObject>();
        pools[prefab].Push(piece);
    }
}
