using System;
using System.Text.RegularExpressions;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using _Common.Signals;

namespace _Common.UI
{
	/// <summary>
	/// Checks the text of this object's InputField while validation is on: it must match the
	/// pattern and, when mustMatch is set, equal that field's text.
	/// </summary>
	[RequireComponent(typeof(InputField))]
	public class ValidatedInputField : MonoBehaviour
	{
		public string pattern = ".+";
		public InputField mustMatch;
		public bool validationIsOn;

		private InputField m_Input;
		private InputField Input
		{
			get
			{
				if (m_Input == null)
				{
					m_Input = GetComponent<InputField>();
				}

				return m_Input;
			}
		}

		public IValue<bool> IsInputValid
		{
			get
			{
				var text = Input.text ?? string.Empty;
				var valid = validationIsOn
					&& Regex.IsMatch(text, "^(?:" + pattern + ")$")
					&& (mustMatch == null || mustMatch.text == text);
				return new IValue<bool>(valid);
			}
		}

		/// <summary>
		/// Emits each time the input turns valid.
		/// </summary>
		public IObservable<Unit> ValidationPassedAsObservable
		{
			get
			{
				return this.ObserveEveryValueChanged(x => x.IsInputValid)
					.Where(valid => valid.Value)
					.AsUnitObservable();
			}
		}
	}
}
