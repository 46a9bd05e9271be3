// Stand-in for NGUI (Tasharen Entertainment's UI package): TweenScale, which scales its object from
// `from` to `to` over `duration` seconds (forward, or back with Play(false)) and, when done, calls the
// method callWhenFinished on eventReceiver.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor;
	bool mForward = true;

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		mFactor = Mathf.Clamp01(mFactor + (mForward ? step : -step));
		transform.localScale = Vector3.Lerp(from, to, mFactor);
		if (mForward ? mFactor < 1f : mFactor > 0f) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}
}
