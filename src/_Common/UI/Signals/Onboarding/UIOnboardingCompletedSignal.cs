/*
 * Argument-free Zenject signal type for onboarding completion.
 */
using UnityEngine;
using Zenject;

namespace _Common.UI.Signals.Onboarding
{
	public class UIOnboardingCompletedSignal : Signal<UIOnboardingCompletedSignal> { }
}
