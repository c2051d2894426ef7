/*
 * Drives the game without a terminal through Scene.Load and Engine.Frame, feeding letter keys as
 * KeyCodes and checking GameController's statics and the UI's texts. Start resets the statics
 * these tests read before each game, Type spells a romanji in zero-length frames, and Front is the
 * letter at index 0 of the stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace JTTR
{
	/// <summary>
	/// The game's statics live as long as the process, as in Unity, so each test sets what it reads.
	/// </summary>
	public class GameTests
	{
		/// <summary>
		/// The given characters replace set 0's list before the game starts, so with the default
		/// toggles every spawned letter is one of them.
		/// </summary>
		private static GameController Start(bool hiragana = true, bool katakana = false, bool quizMe = false, params Character[] only)
		{
			GameController.gotCharacterWrongCount.Clear();
			// With these thresholds a letter shows its full romanji for three sightings, then with
			// its first letter hidden for two, then nothing, as HintsFadeBySightingCount checks.
			CharacterInstance.numBeforeOneRomanji = 3;
			CharacterInstance.numBeforeNoRomanji = 5;
			Scene.Load();
			var game = GameController.me;
			if (only.Length != 0) game.characterSets[0].characters = only.ToList();
			game.hiraganaToggle.isOn = hiragana;
			game.katakanaToggle.isOn = katakana;
			if (quizMe) game.StartGame_QuizMe();
			else game.StartGame();
			return game;
		}

		private static readonly Character Shi = new Character { character = "し", romanji = "shi" };

		private static CharacterInstance Front { get { return GameController.letterStack[0]; } }

		private static void Type(string romanji)
		{
			// Each key gets its own frame with no time passing, so nothing scrolls while typing.
			foreach (var letter in romanji) Engine.Frame(0, Enum.Parse<KeyCode>(letter.ToString().ToUpper()));
		}

		[Fact]
		public void StartingDrawsFromTheToggledSets()
		{
			var game = Start(hiragana: false, katakana: true);
			game.timeBetweenLetters = 0;
			for (var i = 0; i < 20; i++) Engine.Frame(0);
			Assert.All(GameController.letterStack, letter => Assert.Contains(letter.letter, game.characterSets[1].characters));
			Assert.False(UIController.me.preGameUi.activeSelf);
			Assert.True(UIController.me.inGameUi.activeSelf);

			// With both toggles off, letters are still expected from set 0.
			game = Start(hiragana: false);
			game.timeBetweenLetters = 0;
			for (var i = 0; i < 20; i++) Engine.Frame(0);
			Assert.All(GameController.letterStack, letter => Assert.Contains(letter.letter, game.characterSets[0].characters));
		}

		[Fact]
		public void QuizMeShowsNoRomanji()
		{
			Start(quizMe: true);
			Engine.Frame(1);
			Assert.Equal(string.Empty, Front.romanji.text);
		}

		[Fact]
		public void LettersSpawnScrollHintAndFreeze()
		{
			var game = Start(only: Shi);
			// Half an interval spawns nothing; the second half spawns a letter at the canvas
			// centre plus startingX, and each spawn raises the scroll speed by speedIncrease.
			Engine.Frame(game.timeBetweenLetters / 2);
			Assert.Empty(GameController.letterStack);
			Engine.Frame(game.timeBetweenLetters / 2);
			Assert.Equal(400 + game.startingX, Front.transform.position.x);
			Assert.Equal(game.letterScrollSpeedStart + game.speedIncrease, GameController.letterScrollSpeed);
			Engine.Frame(game.timeBetweenLetters);
			Assert.Equal(game.letterScrollSpeedStart + 2 * game.speedIncrease, GameController.letterScrollSpeed);
			Assert.Equal(400 + game.startingX - GameController.letterScrollSpeed, Front.transform.position.x);

			// A 100 s interval stops further spawns; the frame's length brings the letter to x
			// 370, where "?hi" is expected, then full romanji after 2.5 s, then a freeze that ends
			// the streak and records the miss.
			game.timeBetweenLetters = 100;
			Engine.Frame((Front.transform.position.x - 370) / GameController.letterScrollSpeed);
			Assert.Equal("?hi", Front.romanji.text);
			Engine.Frame(2.5f);
			Assert.Equal("shi", Front.romanji.text);
			Engine.Frame(1);
			Assert.Equal(0, GameController.letterScrollSpeed);
			Assert.Equal(0, GameController.CurrentStreak);
			Assert.True(GameController.gotCharacterWrongCount.ContainsKey(Shi));
		}

		[Fact]
		public void TypingClearsLettersAndCountsTheStreak()
		{
			var game = Start();
			Engine.Frame(1);
			var streak = GameController.CurrentStreak;
			Type(Front.remainingRomanji);
			Assert.Empty(GameController.letterStack);
			Assert.Equal("Streak: " + (streak + 1), UIController.me.currentStreakUi.text);

			Engine.Frame(1);
			// Seven seconds leave the next letter frozen with the speed at 0; typing it must
			// remove it and set the others moving again.
			Engine.Frame(7);
			var frozen = Front;
			Assert.Equal(0, GameController.letterScrollSpeed);
			Type(Front.remainingRomanji);
			Assert.DoesNotContain(frozen, GameController.letterStack);
			var x = Front.transform.position.x;
			Engine.Frame(.1f);
			Assert.True(Front.transform.position.x < x);
		}

		[Fact]
		public void AMistakeFillsTheReviewPoolThatCorrectAnswersDrain()
		{
			var game = Start(only: Shi);
			game.timeBetweenLetters = 0;
			while (GameController.CurrentStreak <= GameController.LongestStreak) Type("shi");
			var streak = GameController.CurrentStreak;
			Engine.Frame(0, KeyCode.Q);
			Engine.Frame(0, KeyCode.Q);
			Assert.Equal("Streak: 0", UIController.me.currentStreakUi.text);
			Assert.Equal("Longest streak: " + streak, UIController.me.longestStreakUi.text);
			// The missed character stays in the review list until it is typed right twice.
			Assert.Equal("Review: し ", UIController.me.comboBreakerUi.text);
			Type("shi");
			Assert.True(UIController.me.comboBreakerUi.gameObject.activeSelf);
			Type("shi");
			Assert.False(UIController.me.comboBreakerUi.gameObject.activeSelf);
		}

		[Fact]
		public void F12ReloadsTheSceneKeepingTheStreaks()
		{
			Start();
			Engine.Frame(1);
			Type(Front.remainingRomanji);
			var streak = GameController.CurrentStreak;
			Engine.Frame(0, KeyCode.F12);
			Assert.True(UIController.me.preGameUi.activeSelf);
			Assert.False(UIController.me.inGameUi.activeSelf);
			Assert.Empty(GameController.letterStack);
			// The streak is static, so reloading the scene keeps it.
			Assert.Equal(streak, GameController.CurrentStreak);
		}

		[Fact]
		public void HintsFadeBySightingCount()
		{
			var game = Start();
			game.timeBetweenLetters = 0;
			// Each zero-interval frame spawns one letter of a one-character set and the newest
			// one's hint is compared: "qq" fades to "?q" and then nothing, and "q" shows "?" after
			// three sightings.
			foreach (var hints in new[] { new[] { "qq", "qq", "qq", "?q", "?q", "" }, new[] { "q", "q", "q", "?" } })
			{
				game.characterSets[0].characters = new List<Character> { new Character { character = "x", romanji = hints[0] } };
				foreach (var hint in hints)
				{
					Engine.Frame(0);
					Assert.Equal(hint, GameController.letterStack.Last().romanji.text);
				}
			}
		}
	}
}
