using UnityEngine;

/// <summary>
/// The player character: hands animation triggers and flags on to its Animator.
/// </summary>
public class CharacterManager : MonoBehaviour
{
	private static CharacterManager s_Instance = null;
	public static CharacterManager Instance { get { return s_Instance; } }

	Animator mAnimator;

	void Awake()
	{
		s_Instance = this;
		mAnimator = GetComponent<Animator>();
	}

	public void SetAnimationTrigger(string _name)
	{
		mAnimator.SetTrigger(_name);
	}

	public void ResetAnimationTrigger(string _name)
	{
		mAnimator.ResetTrigger(_name);
	}

	public void SetAnimationBool(string _name, bool _value)
	{
		mAnimator.SetBool(_name, _value);
	}
}
