/*
 * A scrolling on-screen kana tile. When created it draws a character from GameController and shows
 * a romanji hint that gets shorter the more often that romanji has appeared. Each frame it moves
 * left. As it nears the left edge it reveals more of the hint, pauses the game once, and removes
 * itself after passing zero. GameController trims remainingRomanji as the player types each
 * correct key.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JTTR
{
	public class CharacterInstance : MonoBehaviour
	{
		/// <summary>
		/// Pixel x positions, checked in Update. Each one triggers at most once per tile, guarded
		/// by its flag.
		/// </summary>
		private const int ShowOneLetterHintAtX = 375, ShowFullRomanjiHintAtX = 150, FreezeAtX = 45;

		public static int numBeforeOneRomanji = 3, numBeforeNoRomanji = 5;
		public Text hiragana, romanji;
		public string remainingRomanji;
		[System.NonSerialized] public Character letter;

		private string originalRomanji;
		private bool hasShownOneLetterHint, hasShownFullHint, hasFrozen;
		/// <summary>
		/// Shared by every tile, keyed by romanji. It is never reset, so hints keep shrinking
		/// across rounds.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<string, int> Occurrences = new System.Collections.Generic.Dictionary<string, int>();

		private void Awake()
		{
			letter = GameController.ReviewOrRandomLetter();
			hiragana.text = letter.character;
			remainingRomanji = originalRomanji = letter.romanji;
			if (!Occurrences.ContainsKey(remainingRomanji)) Occurrences[remainingRomanji] = 0;
			// The post-increment gives the first tile for a romanji 0. With the defaults, counts 0
			// to 2 show the full romanji, 3 to 4 hide its first letter ("ka" becomes "?a"), and
			// later counts show nothing.
			var occurrences = Occurrences[remainingRomanji]++;
			if (occurrences < numBeforeOneRomanji) romanji.text = remainingRomanji;
			else if (occurrences < numBeforeNoRomanji)
			{
				if (remainingRomanji.Length == 1) romanji.text = "?";
				else romanji.text = "?" + remainingRomanji.Substring(1, remainingRomanji.Length - 1);
			}
			else romanji.text = string.Empty;
		}

		private void Update()
		{
			transform.position += Vector3.left * GameController.letterScrollSpeed * Time.deltaTime;
			var x = transform.position.x;
			if (x < 0)
			{
				GameController.letterStack.Remove(this);
				Destroy(gameObject);
			}
			else if (x < FreezeAtX && !hasFrozen)
			{
				hasFrozen = true;
				GameController.PauseForLetter();
			}
			else if (x < ShowFullRomanjiHintAtX && !hasShownFullHint)
			{
				hasShownFullHint = true;
				romanji.text = originalRomanji;
			}
			else if (x < ShowOneLetterHintAtX && !hasShownOneLetterHint && originalRomanji.Length != 1)
			{
				hasShownOneLetterHint = true;
				romanji.text = "?" + originalRomanji.Substring(1, originalRomanji.Length - 1);
			}
		}
	}
}
