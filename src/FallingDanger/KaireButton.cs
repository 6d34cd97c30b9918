/*
 * Steps the map preview one place left through a fixed order of eight panels, sharing the current
 * position DesineButton._idx with other code. Awake caches the panels and hides every one except
 * default_. Update hides this button's image while the index is 0 or below. Kaire hides the
 * current panel, decrements the index and shows the new one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
	public class KaireButton : MonoBehaviour
	{
		GameObject swamp;
		GameObject beach;
		GameObject heaven;
		GameObject winter;
		GameObject default_;
		GameObject desert;
		GameObject space;
		GameObject spooky;
		GameObject[] sequence;

		Image _btnImage;
		/// <summary>
		/// Looks up this object's Image on first use and caches it.
		/// </summary>
		Image ButtonImage
		{
			get
			{
				if (_btnImage == null)
				{
					_btnImage = GetComponent<Image>();
				}
				return _btnImage;
			}
		}

		void Awake()
		{
			swamp = FD_References.Instance.Swamp;
			beach = FD_References.Instance.Island;
			heaven = FD_References.Instance.Heaven;
			winter = FD_References.Instance.Winter;
			default_ = FD_References.Instance.Default;
			desert = FD_References.Instance.Desert;
			space = FD_References.Instance.Space;
			spooky = FD_References.Instance.Spooky;

			desert.SetActive(false);
			space.SetActive(false);
			winter.SetActive(false);
			beach.SetActive(false);
			swamp.SetActive(false);
			heaven.SetActive(false);
			spooky.SetActive(false);


			// Defines the indices that _idx uses: 0 is default_ and 7 is space. For example, from
			// index 2 (winter), Kaire moves to 1 (desert).
			sequence = new GameObject[] { default_, desert, winter, swamp, beach, spooky, heaven, space };
		}

		void Update()
		{
			if (DesineButton._idx <= 0)
			{
				ButtonImage.enabled = false;
			}
			else
			{
				ButtonImage.enabled = true;
			}
		}

		public void Kaire()
		{
			if (DesineButton._idx > 0)
			{
				sequence[DesineButton._idx].SetActive(false);
				DesineButton._idx--;
				sequence[DesineButton._idx].SetActive(true);
			}
		}
	}
}
