// Stands in for what Unity would do: the scene, built in code, and the player, run in a terminal
// through the engine stand-in in stubs/.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace JTTR
{
	public static class Scene
	{
		/// <summary>
		/// The screen is 800 by 600 px, and Draw's grid is 80 columns by 30 rows because a column
		/// is 10 px wide and a row 20 px high.
		/// </summary>
		private const int Width = 800, Height = 600, Columns = Width / 10, Rows = Height / 20;

		public static void Load()
		{
			// Build is the only scene, so LoadLevel(0) runs it, makes its objects the roots and
			// calls Awake on them in order.
			Engine.scenes = new Func<GameObject[]>[] { Build };
			Application.LoadLevel(0);
		}

		/// <summary>
		/// The scene's objects with their serialized values; the canvas stands at the centre of the
		/// screen, as an overlay canvas does.
		/// </summary>
		private static GameObject[] Build()
		{
			// Each line of kana.txt is split on spaces: the first line holds the set names in
			// columns 1 and 2, and each later line holds a romanji in column 0 and then its
			// character in each set.
			var kana = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "kana.txt")).Select(line => line.Split(' ')).ToArray();
			var game = new GameObject().AddComponent<GameController>();
			game.characterSets = new[] { 1, 2 }.Select(column => new CharacterSet
			{
				name = kana[0][column],
				characters = kana.Skip(1).Select(row => new Character { character = row[column], romanji = row[0] }).ToList()
			}).ToArray();

			var ui = new GameObject().AddComponent<UIController>();
			// The canvas sits at (400, 300), so a label at (-390, 280) stands at (10, 580), which
			// Draw puts in row 1, column 1.
			ui.transform.localPosition = new Vector3(Width / 2, Height / 2);
			ui.preGameUi = Child(ui.gameObject, 0, 0);
			// The toggle shares its label's object, and that is what makes Draw prefix the text
			// with a check box.
			game.hiraganaToggle = Label(ui.preGameUi, -100, 60, "1 Hiragana").gameObject.AddComponent<Toggle>();
			game.hiraganaToggle.isOn = true;
			game.katakanaToggle = Label(ui.preGameUi, -100, 40, "2 Katakana").gameObject.AddComponent<Toggle>();
			// These two are plain labels, and keys 3 and 4 act on them through Press.
			Label(ui.preGameUi, -100, 0, "3 Start");
			Label(ui.preGameUi, -100, -20, "4 Quiz me");
			ui.inGameUi = Child(ui.gameObject, 0, 0);
			ui.currentStreakUi = Label(ui.inGameUi, -390, 280, "Streak:");
			ui.longestStreakUi = Label(ui.inGameUi, -390, 260, "Longest streak:");
			ui.comboBreakerUi = Label(ui.inGameUi, -390, 240, "Review:");
			ui.letterElevation = Child(ui.gameObject, 0, 0).transform;

			// The letter prefab is never added to the roots, so it is neither updated nor drawn;
			// its romanji label sits one row below the kana.
			var letter = new GameObject().AddComponent<CharacterInstance>();
			letter.hiragana = letter.gameObject.AddComponent<Text>();
			letter.romanji = Label(letter.gameObject, 0, -20, string.Empty);
			game.characterContainerPrefab = letter.gameObject;
			return new[] { game.gameObject, ui.gameObject };
		}

		private static GameObject Child(GameObject parent, float x, float y)
		{
			var child = new GameObject();
			child.transform.parent = parent.transform;
			child.transform.localPosition = new Vector3(x, y);
			return child;
		}

		private static Text Label(GameObject parent, float x, float y, string text)
		{
			var label = Child(parent, x, y).AddComponent<Text>();
			label.text = text;
			return label;
		}

		private static void Main()
		{
			Load();
			var clock = Stopwatch.StartNew();
			var lastFrame = 0.0;
			Console.Clear();
			while (true)
			{
				var keys = new List<KeyCode>();
				while (Console.KeyAvailable)
				{
					var key = Console.ReadKey(true).Key;
					// Keys whose name is also a KeyCode, the letters and F12, go to the engine for
					// this frame; any other key reaches Press only while the pre-game UI is shown.
					if (Enum.GetNames(typeof(KeyCode)).Contains(key.ToString())) keys.Add(Enum.Parse<KeyCode>(key.ToString()));
					else if (UIController.me.preGameUi.activeSelf) Press(key);
				}
				var now = clock.Elapsed.TotalSeconds;
				Engine.Frame((float)(now - lastFrame), keys.ToArray());
				lastFrame = now;
				Draw();
				Thread.Sleep(33);
			}
		}

		/// <summary>
		/// The pre-game UI's toggles and buttons.
		/// </summary>
		private static void Press(ConsoleKey key)
		{
			var game = GameController.me;
			if (key == ConsoleKey.D1) game.hiraganaToggle.isOn = !game.hiraganaToggle.isOn;
			if (key == ConsoleKey.D2) game.katakanaToggle.isOn = !game.katakanaToggle.isOn;
			if (key == ConsoleKey.D3) game.StartGame();
			if (key == ConsoleKey.D4) game.StartGame_QuizMe();
		}

		/// <summary>
		/// Each active Text where it stands, 10 px to a column and 20 to a row; a kana takes two columns.
		/// </summary>
		private static void Draw()
		{
			var screen = Enumerable.Range(0, Rows).Select(row => Enumerable.Repeat(" ", Columns).ToArray()).ToArray();
			foreach (var text in Engine.Live<Text>())
			{
				var toggle = text.GetComponent<Toggle>();
				// Console rows count down from the top while y counts up, so y is flipped: y 580
				// gives row (600 - 580) / 20 = 1.
				int row = (int)((Height - text.transform.position.y) / 20), column = (int)(text.transform.position.x / 10);
				foreach (var letter in (toggle == null ? string.Empty : toggle.isOn ? "[x] " : "[ ] ") + text.text)
				{
					// Text that runs off the grid is cut from that point on.
					if (row < 0 || row >= Rows || column < 0 || column >= Columns) break;
					screen[row][column++] = letter.ToString();
					// Characters from U+3000 up are drawn full width, so the next cell gets an
					// empty string and the row still spans 80 cells.
					if (letter >= '\u3000' && column < Columns) screen[row][column++] = string.Empty;
				}
			}
			for (var row = 0; row < Rows; row++)
			{
				Console.SetCursorPosition(0, row);
				Console.Write(string.Concat(screen[row]));
			}
		}
	}
}
