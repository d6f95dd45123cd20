using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of a prefab: Get switches a free one on (or makes a new copy when none
/// is free), Return switches it off and keeps it for the next Get.
/// </summary>
public class GameObjectPool : IPool<GameObject>
{
    private GameObject prefab;
    private Stack<GameObject> free = new Stack<GameObject>();

    public GameObjectPool (GameObject prefab, int size)
    {
        this.prefab = prefab;
        for (int i = 0; i < size; i++)
        {
            GameObject copy = Object.Instantiate(prefab);
            copy.SetActive(false);
            free.Push(copy);
        }
    }

    public GameObject Get ()
    {
        GameObject item = (free.Count > 0) ? free.Pop() : Object.Instantiate(prefab);
        item.SetActive(true);
        return item;
    }

    public void Return (GameObject item)
    {
        item.SetActive(false);
        free.Push(item);
    }
}
