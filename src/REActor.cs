using UnityEngine;

// SKELETON: filled by the characters work.
public class REActor : MonoBehaviour
{
	public bool IsActive;
	public void Activate(GameObject source) { IsActive = !IsActive; OnActivate(source); }
	public virtual void OnActivate(GameObject source) { }
	public virtual void OnInitialized() { }
	public virtual void OnDestroyed() { }
	public virtual void OnEnterFrame() { }
}
