using UnityEngine;

/// <summary>
/// An actor that activates the actors it directs when it is activated.
/// </summary>
public class REDirector : REActor
{
    public REActor[] Targets = new REActor[0];

    public override void OnActivate(GameObject source)
    {
        base.OnActivate(source);
        foreach (REActor target in Targets)
        {
            target.Activate(gameObject);
        }
    }
}
