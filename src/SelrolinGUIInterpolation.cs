using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens one property of a GUI sprite over a number of seconds of unscaled time, so menus keep
/// animating while the game is paused (timeScale 0). SCALE and ALPHA tween from.x to to.x;
/// POSITION moves the sprite by an offset tweened from (from.x, from.y) to (to.x, to.y). A new
/// SCALE or ALPHA tween replaces the running one of the same sprite; POSITION offsets add up.
/// </summary>
public class SelrolinGUIInterpolation : MonoBehaviour
{
	public enum ModTypes { POSITION, SCALE, ALPHA }
	public enum InterpolationTypes { EASEIN, EASEOUT, ELASTIC, SHORTTHUMP, THUMP }
	
	private class Tween
	{
		public Sprite Target;
		public ModTypes Mod;
		public InterpolationTypes Type;
		public Vector3 From;
		public Vector3 To;
		public float Started;
		public float Seconds;
		public Vector2 Applied;
	}
	
	private static List<Tween> tweens = new List<Tween>();
	private static SelrolinGUIInterpolation driver = null;
	
	public static void InterpolateGUI(Sprite target, ModTypes mod, InterpolationTypes type, Vector3 from, Vector3 to, float seconds)
	{
		if(target == null)
		{
			return;
		}
		if(driver == null)
		{
			tweens.Clear();
			GameObject go = new GameObject("SelrolinGUIInterpolation");
			DontDestroyOnLoad(go);
			driver = go.AddComponent<SelrolinGUIInterpolation>();
		}
		if(mod != ModTypes.POSITION)
		{
			tweens.RemoveAll(t => t.Target == target && t.Mod == mod);
		}
		Tween tween = new Tween { Target = target, Mod = mod, Type = type, From = from, To = to, Started = Time.realtimeSinceStartup, Seconds = seconds };
		tweens.Add(tween);
		Apply(tween, 0);
	}
	
	/// <summary>
	/// The eased progress from 0 to 1 for t in 0..1. ELASTIC overshoots before settling; the thumps
	/// go straight and get their pulse from Pulse.
	/// </summary>
	public static float Ease(InterpolationTypes type, float t)
	{
		switch(type)
		{
		case InterpolationTypes.EASEIN:
			return t * t;
		case InterpolationTypes.EASEOUT:
			return 1 - (1 - t) * (1 - t);
		case InterpolationTypes.ELASTIC:
			return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t) * Mathf.Cos(t * 3 * Mathf.PI);
		default:
			return t;
		}
	}
	
	/// <summary>
	/// How far above the target a thump swells, as a share of the target: THUMP over the whole
	/// time, SHORTTHUMP within its first quarter; 0 at the start and the end.
	/// </summary>
	public static float Pulse(InterpolationTypes type, float t)
	{
		if(type == InterpolationTypes.THUMP)
		{
			return 0.3f * Mathf.Sin(t * Mathf.PI);
		}
		return type == InterpolationTypes.SHORTTHUMP && t < 0.25f ? 0.2f * Mathf.Sin(t * 4 * Mathf.PI) : 0;
	}
	
	private static bool Apply(Tween tween, float now)
	{
		float t = tween.Seconds <= 0 ? 1 : Mathf.Clamp01(now / tween.Seconds);
		float e = Ease(tween.Type, t);
		float pulse = Pulse(tween.Type, t);
		switch(tween.Mod)
		{
		case ModTypes.SCALE:
			tween.Target.Scale = tween.From.x + (tween.To.x - tween.From.x) * e + tween.To.x * pulse;
			break;
		case ModTypes.ALPHA:
			tween.Target.Alpha = tween.From.x + (tween.To.x - tween.From.x) * e + tween.To.x * pulse;
			break;
		default:
			Vector2 offset = new Vector2(tween.From.x + (tween.To.x - tween.From.x) * e + tween.To.x * pulse, tween.From.y + (tween.To.y - tween.From.y) * e + tween.To.y * pulse);
			Rect r = tween.Target.ScreenPosition;
			tween.Target.ScreenPosition = new Rect(r.x + offset.x - tween.Applied.x, r.y + offset.y - tween.Applied.y, r.width, r.height);
			tween.Applied = offset;
			break;
		}
		return t >= 1;
	}
	
	private void Update()
	{
		float now = Time.realtimeSinceStartup;
		foreach(Tween tween in tweens.ToArray())
		{
			if(Apply(tween, now - tween.Started))
			{
				tweens.Remove(tween);
			}
		}
	}
}
