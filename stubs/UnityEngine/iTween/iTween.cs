// Stand-in for iTween (not iTween): PunchScale and ScaleBy animate the target's localScale over time, then remove themselves.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }

	Vector3 start, amount;
	float time, elapsed;
	bool punch;

	// Shakes the scale by amount and settles back to the start.
	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		Begin(target, amount, time, true);
	}

	// Multiplies localScale by the hashtable's x, y, z at "speed" scale units a second.
	public static void ScaleBy(GameObject target, Hashtable args)
	{
		Vector3 s = target.transform.localScale;
		Vector3 to = new Vector3(s.x * Arg(args, "x", 1f), s.y * Arg(args, "y", 1f), s.z * Arg(args, "z", 1f));
		Vector3 d = to - s;
		float time = (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z) / Arg(args, "speed", 1f);
		Begin(target, d, time, false);
	}

	static float Arg(Hashtable args, string key, float def)
	{
		return args.Contains(key) ? System.Convert.ToSingle(args[key]) : def;
	}

	static void Begin(GameObject target, Vector3 amount, float time, bool punch)
	{
		iTween t = target.AddComponent<iTween>();
		t.start = target.transform.localScale;
		t.amount = amount;
		t.time = time;
		t.punch = punch;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float f = time > 0f && elapsed < time ? elapsed / time : 1f;
		// punch: a shake that dies away (ends at 0); scale-by: linear 0 -> 1
		float k = punch ? (float)(System.Math.Sin(f * System.Math.PI * 4) * (1 - f)) : f;
		transform.localScale = start + amount * k;
		if (f >= 1f) Destroy(this);
	}
}
