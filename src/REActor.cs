using UnityEngine;

/// <summary>
/// Base of the game's scene actors: the engine's Start, Update and OnDestroy arrive as
/// OnInitialized, OnEnterFrame and OnDestroyed.
/// </summary>
public class REActor : MonoBehaviour
{
    public bool IsActive;

    void Start()
    {
        OnInitialized();
    }

    void Update()
    {
        OnEnterFrame();
    }

    void OnDestroy()
    {
        OnDestroyed();
    }

    /// <summary>
    /// Flips IsActive, then lets the actor react.
    /// </summary>
    public void Activate(GameObject source)
    {
        IsActive = !IsActive;
        OnActivate(source);
    }

    public virtual void OnActivate(GameObject source)
    {
    }

    public virtual void OnInitialized()
    {
    }

    public virtual void OnDestroyed()
    {
    }

    public virtual void OnEnterFrame()
    {
    }
}
