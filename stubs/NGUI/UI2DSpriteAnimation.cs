// Stand-in for NGUI (not available here): a frame animation, with the game's own additions (it shipped a
// modified copy): PlayBack plays the frames backwards, and SetCallback/RemoveCallback attach a callback
// that fires when the animation reaches a frame. The sprite art is missing, so the frames are a count.
using System.Collections.Generic;
using UnityEngine;

public class UI2DSpriteAnimation : MonoBehaviour
{
	/// <summary>Number of frames (the length of the missing sprite array; a prefab setting).</summary>
	public int frameCount = 0;
	[SerializeField] protected int framerate = 20;
	public bool ignoreTimeScale = true;
	public bool loop = true;

	int mIndex = 0;
	float mTimer = 0f;
	bool mBackward = false;
	readonly Dictionary<int, System.Action> mCallbacks = new Dictionary<int, System.Action>();

	/// <summary>True: the frames advance backwards (last to first).</summary>
	public bool PlayBack
	{
		get { return mBackward; }
		set { mBackward = value; }
	}

	int step { get { return (framerate >= 0) != mBackward ? 1 : -1; } }

	/// <summary>Sets the callback that fires when the animation reaches frame (replacing the frame's previous one).</summary>
	public void SetCallback(int frame, System.Action callback) { mCallbacks[frame] = callback; }

	/// <summary>Takes callback off frame.</summary>
	public void RemoveCallback(int frame, System.Action callback)
	{
		System.Action current;
		if (!mCallbacks.TryGetValue(frame, out current)) return;
		current -= callback;
		if (current == null) mCallbacks.Remove(frame);
		else mCallbacks[frame] = current;
	}

	protected virtual void Start() { Play(); }

	/// <summary>Plays on from the current frame; a finished non-looping animation starts over.</summary>
	public void Play()
	{
		if (frameCount <= 0) return;
		if (!enabled && !loop)
		{
			int next = mIndex + step;
			if (next < 0 || next >= frameCount) mIndex = step < 0 ? frameCount - 1 : 0;
		}
		mTimer = 0f;
		enabled = true;
	}

	protected virtual void Update()
	{
		if (frameCount <= 0) { enabled = false; return; }
		if (framerate == 0) return;
		mTimer += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float period = 1f / Mathf.Abs(framerate);
		if (mTimer < period) return;
		mTimer = Mathf.Min(mTimer - period, period);

		int next = mIndex + step;
		if (!loop && (next < 0 || next >= frameCount)) { enabled = false; return; }
		mIndex = ((next % frameCount) + frameCount) % frameCount;

		System.Action callback;
		if (mCallbacks.TryGetValue(mIndex, out callback) && callback != null) callback();
	}
}
