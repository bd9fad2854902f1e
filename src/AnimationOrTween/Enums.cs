using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Animation direction.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Values are signed so Reverse and Forward can be used as -1 and +1 multipliers.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Condition that will cause the animation to be disabled automatically.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// These values match Direction's signs, so they can be compared directly with the playing
		/// direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Condition that will enable the animation.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	/// <summary>
	/// Trigger condition used by Play Tween and Activate Trigger.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Order defines the underlying values; reordering changes what is stored for serialized
		/// fields.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
