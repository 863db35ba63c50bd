/*
 * Checks the object pool from the outside. TryGet hands out an active copy of a prefab at the pose
 * asked for. Release deactivates it and parks it as asleep, and the next TryGet for the same
 * prefab reuses it. A PoolingSettings component on the prefab caps how many copies are created and
 * how many may sleep. Engine.Reset in the constructor means no pool or scene object carries over
 * between tests.
 */
using com.torvinex.utils;
using UnityEngine;
using Xunit;

public class PoolTests
{
    public PoolTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void PoolHandsOutAndTakesBackObjects()
    {
        var pool = new GameObject("pool").AddComponent<GameObjectPool>();
        var prefab = new GameObject("spark");
        var created = 0;
        var reused = 0;
        pool.InstanceCreated.AddListener(_ => created++);
        pool.InstanceReused.AddListener(_ => reused++);

        var first = pool.TryGet(prefab, new Vector3(1, 2, 3), Quaternion.identity);
        Assert.True(first.Alive && first.gameObject.activeInHierarchy);
        Assert.Equal(new Vector3(1, 2, 3), first.transform.position);

        first.Release();
        Assert.False(first.Alive);
        Assert.False(first.gameObject.activeInHierarchy);
        Assert.Equal(1, pool.GetOrCreatePool(prefab).AsleepCount);

        var second = pool.TryGet(prefab);
        Assert.Same(first, second);
        // The first TryGet creates a copy and the second reuses it, so each listener fires exactly
        // once.
        Assert.Equal((1, 1), (created, reused));
        Assert.Same(pool.transform, second.transform.parent);
    }

    [Fact]
    public void PoolSettingsCapCreationAndSleepingCopies()
    {
        var pool = new GameObject("pool").AddComponent<GameObjectPool>();
        var prefab = new GameObject("bolt");
        var settings = prefab.AddComponent<PoolingSettings>();
        settings.MaxCreateSize = 2;
        settings.MaxPoolSize = 1;

        var a = pool.TryGet(prefab);
        var b = pool.TryGet(prefab);
        // MaxCreateSize is 2 and both copies are still out, so a third request returns null
        // instead of creating another.
        Assert.Null(pool.TryGet(prefab));

        a.Release();
        b.Release();
        // With MaxPoolSize 1, a sleeps and b is surplus. The destruction only shows after a frame
        // runs, which is why the checks on b follow RunFrame.
        Engine.RunFrame();

        Assert.Equal(1, pool.GetOrCreatePool(prefab).AsleepCount);
        Assert.False((bool) b);
        Assert.Equal(1, pool.GetOrCreatePool(prefab).CreatedCount);
    }

    [Fact]
    public void ReleasingAnObjectWithoutAPoolDestroysIt()
    {
        var loose = new GameObject("loose");

        // The object never came from a pool, so Release has nowhere to park it and destroys it
        // once a frame runs.
        GameObjectPool.Release(loose);
        Engine.RunFrame();

        Assert.False((bool) loose);
    }
}
