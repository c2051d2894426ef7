/*
 * Runs a round. While unpaused it spawns tiles at a fixed interval and raises the speed with each
 * spawn. It matches typed keys against the front tile's remaining romanji and tracks streaks and
 * per-character miss counts. Its static state is shared with CharacterInstance and UIController,
 * so Awake must set me before tiles or UI read it. A wrong key, or a tile reaching the freeze
 * point, breaks the streak and counts a miss against the front tile. Clearing a tile while frozen
 * restores the pre-pause speed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace JTTR
{
	public class GameController : MonoBehaviour
	{
		/// <summary>
		/// Chance that a tile is drawn from the missed characters, when there are any.
		/// </summary>
		public const float GiveReviewLetterProbability = .65f;

		public static GameController me;
		public static List<CharacterInstance> letterStack = new List<CharacterInstance>();
		/// <summary>
		/// Pending reviews per missed character. Each miss adds one, each correct completion
		/// removes one, and the entry is dropped at zero.
		/// </summary>
		public static Dictionary<Character, int> gotCharacterWrongCount = new Dictionary<Character, int>();

		private static readonly List<int> UseCharacterSets = new List<int>();

		[Header("Settings")]
		public float letterScrollSpeedStart = 100f;
		public float timeBetweenLetters = 1f, startingX = 350f, speedIncrease = 1f;
		public static float letterScrollSpeed { get; private set; }
		public static int CurrentStreak { get; private set; }
		public static int LongestStreak { get; private set; }

		public CharacterSet[] characterSets;

		[Header("Refs")]
		public GameObject characterContainerPrefab;
		public Toggle hiraganaToggle, katakanaToggle;

		private float timeSinceLastLetter;
		private static float prePauseScrollSpeed;
		private static bool paused;

		public static Character ReviewOrRandomLetter()
		{
			// Picks uniformly among the missed characters, whatever their counts.
			if (gotCharacterWrongCount.Count != 0 && Random.Range(0, 1f) < GiveReviewLetterProbability) return gotCharacterWrongCount.ElementAt(Random.Range(0, gotCharacterWrongCount.Count)).Key;

			var charSetRandom = UseCharacterSets[Random.Range(0, UseCharacterSets.Count)];
			var randomChar = Random.Range(0, me.characterSets[charSetRandom].characters.Count);
			return me.characterSets[charSetRandom].characters[randomChar];
		}

		public static void PauseForLetter()
		{
			BreakStreak();
			prePauseScrollSpeed = letterScrollSpeed;
			letterScrollSpeed = 0;
			paused = true;
		}

		private static void UnPause()
		{
			letterScrollSpeed = prePauseScrollSpeed;
			paused = false;
		}

		#region Unity Funcs
		private void Awake()
		{
			me = this;

			// Starts paused, so no tiles spawn until StartGame clears the flag.
			paused = true;
			letterStack = new List<CharacterInstance>();
		}

		private void Update()
		{
			if (!paused) timeSinceLastLetter += Time.deltaTime;
			if (timeSinceLastLetter >= timeBetweenLetters)
			{
				timeSinceLastLetter = 0;
				var letterContainer = Instantiate(characterContainerPrefab).transform;
				letterContainer.parent = UIController.me.transform;
				letterContainer.localPosition = UIController.NewLetterPosition;
				letterStack.Add(letterContainer.GetComponent<CharacterInstance>());
				// Speed rises by speedIncrease per spawned tile, for example 100, 101, 102 with
				// the defaults.
				letterScrollSpeed += speedIncrease;
			}

			if (Input.GetKeyDown(KeyCode.F12))
			{
				#pragma warning disable 618
				Application.LoadLevel(Application.loadedLevel);
			}
		}

		private void OnGUI()
		{
			// Key events are read from Event.current, which is only valid during OnGUI.
			CheckKeyPress();
		}
		#endregion

		public void StartGame_QuizMe()
		{
			// Zero thresholds hide the romanji hint from the very first tile.
			CharacterInstance.numBeforeOneRomanji = CharacterInstance.numBeforeNoRomanji = 0;

			StartGame();
		}

		public void StartGame()
		{
			letterScrollSpeed = me.letterScrollSpeedStart;

			UIController.StartGame();
			paused = false;

			UseCharacterSets.Clear();
			// Indices into characterSets: 0 for hiragana, 1 for katakana. If neither toggle is on,
			// it falls back to hiragana.
			if (hiraganaToggle.isOn) UseCharacterSets.Add(0);
			if (katakanaToggle.isOn) UseCharacterSets.Add(1);
			if (UseCharacterSets.Count == 0) UseCharacterSets.Add(0);
		}

		private static void CheckKeyPress()
		{
			// Typing before any tile exists is ignored and does not break the streak.
			if (letterStack.Count == 0) return;

			if (Event.current.type == EventType.keyDown)
			{
				var remainingRomanji = letterStack[0].remainingRomanji;
				// Compares the KeyCode name, such as "K", with the upper-cased next romanji
				// letter. Key events whose code is None are not counted as misses.
				if(Event.current.keyCode.ToString() == remainingRomanji.Substring(0, 1).ToUpper())
					GetRomanjiAndDestroyLetterIfDone(remainingRomanji);
				else if(Event.current.keyCode.ToString() != "None") BreakStreak();
			}
		}

		private static void GetRomanjiAndDestroyLetterIfDone(string remainingRomanji)
		{
			// The last letter completes the tile. Otherwise the first letter is dropped ("shi"
			// becomes "hi").
			if (remainingRomanji.Length == 1)
			{
				var letter = letterStack[0].letter;
				// Got the letter from the wrong bag
				if (gotCharacterWrongCount.ContainsKey(letter))
				{
					if (--gotCharacterWrongCount[letter] == 0)
					{
						gotCharacterWrongCount.Remove(letter);
						UIController.UpdateComboBreakers();
					}
				}

				Destroy(letterStack[0].gameObject);
				letterStack.RemoveAt(0);
				CurrentStreak++;
				UIController.UpdateCurrentStreak();

				// Only resumes scrolling if a frozen tile had paused the game.
				if (paused) UnPause();
			}
			else
				letterStack[0].remainingRomanji = remainingRomanji.Substring(1, remainingRomanji.Length - 1);
		}

		private static void BreakStreak()
		{
			// The longest streak is only recorded when a streak ends.
			if (CurrentStreak > LongestStreak)
			{
				LongestStreak = CurrentStreak;
				UIController.UpdateLongestStreak();
			}
			CurrentStreak = 0;
			UIController.UpdateCurrentStreak();
			// Blames the front tile, the oldest one, so letterStack must not be empty here.
			var letter = letterStack[0].letter;
			if (gotCharacterWrongCount.ContainsKey(letter)) gotCharacterWrongCount[letter]++;
			else gotCharacterWrongCount[letter] = 1;

			UIController.UpdateComboBreakers();
		}
	}
}
