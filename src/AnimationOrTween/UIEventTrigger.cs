using UnityEngine;

namespace AnimationOrTween
{
/// <summary>
/// What will trigger the tween.
/// </summary>

public enum Trigger
{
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

/// <summary>
/// What to do if tweens aren't disabled after the animation completes.
/// It's generally a good idea to disable the tween after it finishes, saving on CPU.
/// </summary>

public enum DisableCondition
{
	/// <summary>
	/// Signed values mirror Direction: -1 pairs with Reverse and 1 with Forward.
	/// </summary>
	DisableAfterReverse = -1,
	DoNotDisable = 0,
	DisableAfterForward = 1,
}

public enum EnableCondition
{
	DoNothing = 0,
	EnableThenPlay = 1,
}
}
