/*
 * Argument-free Zenject signals for back navigation, returning to the app home, and the main UI
 * being ready.
 */
using UnityEngine;
using Zenject;


namespace _Common.UI.Signals.Navigation
{
	public class UINavigationBackSignal : Signal<UINavigationBackSignal> { }
	public class UINavigationAppHomeSignal : Signal<UINavigationAppHomeSignal> { }
	public class MainAppUIReady : Signal<MainAppUIReady> { }
}
