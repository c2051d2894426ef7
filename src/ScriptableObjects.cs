/*
 * Serializable data types for character sets and their character-to-romanji pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JTTR
{
	[Serializable]
	public class CharacterSet
	{
		public string name;
		public List<Character> characters = new List<Character>();
	}

	[Serializable]
	public class Character
	{
		public string character;
		public string romanji;
	}
}
