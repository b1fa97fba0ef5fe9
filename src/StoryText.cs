/*
 * Asset holding a story's lines of text in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryText : ScriptableObject
{
	public List<string> Serif;
}
