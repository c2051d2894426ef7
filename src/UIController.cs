/*
 * Holds the pre-game and in-game panels and the streak and combo-breaker labels. GameController
 * refreshes these through static methods that use the singleton me. Awake captures each label's
 * editor text as a prefix and hides the labels until they are first updated.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace JTTR
{
	public class UIController : MonoBehaviour
	{
		public static UIController me;

		[Header("Containers")]
		public GameObject preGameUi;
		public GameObject inGameUi;

		[Header("Refs")]
		public Transform letterElevation;
		public Text currentStreakUi, longestStreakUi, comboBreakerUi;
		private string currentStreakPrefix, longestStreakPrefix, comboBreakerPrefix;
		private static float startingX;

		#region Unity Funcs
		private void Awake()
		{
			me = this;

			preGameUi.SetActive(true);
			inGameUi.SetActive(false);

			currentStreakPrefix = currentStreakUi.text;
			longestStreakPrefix = longestStreakUi.text;
			comboBreakerPrefix = comboBreakerUi.text;

			currentStreakUi.gameObject.SetActive(false);
			longestStreakUi.gameObject.SetActive(false);
			comboBreakerUi.gameObject.SetActive(false);

			// Reads GameController.me, so GameController's Awake must run first.
			startingX = GameController.me.startingX;
		}
		#endregion

		/// <summary>
		/// Spawn point: the configured x with letterElevation's local y. For example, startingX 350
		/// and elevation 20 gives (350, 20, 0).
		/// </summary>
		public static Vector3 NewLetterPosition { get { return Vector3.right * startingX + Vector3.up * me.letterElevation.localPosition.y; } }

		public static void StartGame()
		{
			me.preGameUi.SetActive(false);
			me.inGameUi.SetActive(true);
		}

		public static void UpdateCurrentStreak()
		{
			me.currentStreakUi.text = string.Format("{0} {1}", me.currentStreakPrefix, GameController.CurrentStreak);
			me.currentStreakUi.gameObject.SetActive(true);
		}

		public static void UpdateLongestStreak()
		{
			me.longestStreakUi.text = string.Format("{0} {1}", me.longestStreakPrefix, GameController.LongestStreak);
			me.longestStreakUi.gameObject.SetActive(true);
		}

		public static void UpdateComboBreakers()
		{
			me.comboBreakerUi.text = string.Format(
			                              "{0} {1}",
			                              me.comboBreakerPrefix,
			                              GameController.gotCharacterWrongCount.Keys.Aggregate(string.Empty, (current, gotWrong) => current + gotWrong.character + " "));
			me.comboBreakerUi.gameObject.SetActive(GameController.gotCharacterWrongCount.Count != 0);
		}
	}
}
