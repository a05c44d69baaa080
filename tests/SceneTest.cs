using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scene is static: each test starts from an empty one.
public abstract class SceneTest : IDisposable
{
    public void Dispose()
    {
        foreach (GameObject gameObject in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
