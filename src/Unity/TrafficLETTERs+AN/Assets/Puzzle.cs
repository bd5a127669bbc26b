/*
 * Serializable puzzle; Scene.ReadPuzzle fills its three strings from one line and leaves Image
 * null.
 */
using UnityEngine;
using System;

[Serializable]
public class Puzzle
{
    public Texture2D Image;
    public string Answer;
    public string HelpText;
    public string CustomText;
}
