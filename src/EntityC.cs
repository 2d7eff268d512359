/*
 * A base for objects set up by their owner: Initialize caches the object and transform, then runs
 * the subclass hook.
 */
using UnityEngine;

public class EntityC : MonoBehaviour
{
    public GameObject GameObject { get; private set; }
    public Transform Transform { get; private set; }

    public void Initialize()
    {
        GameObject = gameObject;
        Transform = transform;
        OnPostInitialize();
    }

    protected virtual void OnPostInitialize() { }
}
