/*
 * Hands out active copies of a prefab, making new ones when none are stored, and takes returned
 * copies back deactivated for reuse.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PoolTests
{
    [Fact]
    public void GetHandsOutActiveCopiesAndReturnedOnesComeBack()
    {
        GameObject prefab = new GameObject("Wall") { tag = "Wall" };
        prefab.SetActive(false);
        GameObjectPool pool = new GameObjectPool(prefab, 1);

        GameObject first = pool.Get();
        GameObject second = pool.Get();
        Assert.True(first.activeSelf && second.activeSelf);
        Assert.NotSame(first, second);
        Assert.Equal("Wall", second.tag);

        pool.Return(first);
        Assert.False(first.activeSelf);
        Assert.Same(first, pool.Get());
    }
}
