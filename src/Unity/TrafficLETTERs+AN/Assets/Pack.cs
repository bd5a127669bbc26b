/*
 * Serializable group of puzzles; Scene.ReadPacks fills one from each blank-line-separated block.
 */
using System;

[Serializable]
public class Pack
{
    public Puzzle[] puzzles;
}
