/*
 * Adds its own Animator in Awake and drives it with the Ready and Shoot triggers; Init resets
 * both, so a trigger that was set but not yet consumed does not fire in the next round.
 */
using UnityEngine;

/// <summary>
/// The catapult's ready and shoot animations.
/// </summary>
public class UIUpdaterCatapult : MonoBehaviour
{
	private static UIUpdaterCatapult s_Instance = null;
	public static UIUpdaterCatapult Instance { get { return s_Instance; } }

	Animator mAnimator;

	void Awake()
	{
		mAnimator = gameObject.AddComponent<Animator>();
	}

	public void InitInstance()
	{
		s_Instance = this;
	}

	public void Init()
	{
		mAnimator.ResetTrigger("Ready");
		mAnimator.ResetTrigger("Shoot");
	}

	public void ReadyBubbleAnimation()
	{
		mAnimator.SetTrigger("Ready");
	}

	public void ShootBubbleAnimation()
	{
		mAnimator.SetTrigger("Shoot");
	}
}
