// Replacement for the iTween tweening library, written from its callers: each tween is a component
// on the object it moves and runs over the engine clock; Count and Stop read and remove them.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutBack }

	Action<float> apply;
	float time, elapsed;
	EaseType ease;

	/// <summary>
	/// Keys are matched without regard to case, as the callers spell them both ways.
	/// </summary>
	public static Hashtable Hash (params object[] pairs)
	{
		var table = new Hashtable (StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i < pairs.Length; i += 2) table [pairs [i]] = pairs [i + 1];
		return table;
	}

	static iTween Add (GameObject target, Hashtable args, Action<float> apply)
	{
		iTween tween = target.AddComponent<iTween> ();
		tween.apply = apply;
		tween.time = args.ContainsKey ("time") ? Convert.ToSingle (args ["time"]) : 1;
		tween.ease = args.ContainsKey ("easetype") ? (EaseType) args ["easetype"] : EaseType.linear;
		return tween;
	}

	public static void MoveTo (GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		bool local = args.ContainsKey ("islocal") && (bool) args ["islocal"];
		Vector3 from = local ? t.localPosition : t.position, to = (Vector3) args ["position"];
		Add (target, args, p => { if (local) t.localPosition = Vector3.Lerp (from, to, p); else t.position = Vector3.Lerp (from, to, p); });
	}

	/// <summary>
	/// Sends each frame's colour to the "onupdate" method of the target.
	/// </summary>
	public static void ValueTo (GameObject target, Hashtable args)
	{
		Color from = (Color) args ["from"], to = (Color) args ["to"];
		Add (target, args, p => target.SendMessage ((string) args ["onupdate"], p >= 1 ? to : Color.Lerp (from, to, p), SendMessageOptions.DontRequireReceiver));
	}

	/// <summary>
	/// Shakes the scale by up to "amount", less as it goes, and restores it at the end. The shake
	/// is a fixed wobble, so it takes no numbers from the game's Random.
	/// </summary>
	public static void ShakeScale (GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		Vector3 start = t.localScale, amount = (Vector3) args ["amount"];
		Add (target, args, p => {
			float s = p >= 1 ? 0 : (1 - p) * (float) Math.Sin (p * 40);
			t.localScale = start + new Vector3 (amount.x * s, amount.y * s, amount.z * s);
		}).ease = EaseType.linear;
	}

	public static int Count (GameObject target)
	{
		return target.GetComponents<iTween> ().Length;
	}

	public static void Stop (GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween> ()) Destroy (tween);
	}

	void Update ()
	{
		elapsed += Time.deltaTime;
		float p = time <= 0 ? 1 : Math.Min (1, elapsed / time);
		apply (p >= 1 ? 1 : Ease (p));
		if (p >= 1) Destroy (this);
	}

	float Ease (float p)
	{
		if (ease == EaseType.linear) return p;
		const float s = 1.70158f;
		p -= 1;
		return p * p * ((s + 1) * p + s) + 1;
	}
}
