/*
 * Stores a list of theme items, each a maze theme with a time and optional labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MazeEngine;

namespace MazeRuntime {

public class ThemeDefinition : ScriptableObject
{
	[SerializeField]
	private MazeEngine.ThemeItem[] _theme = new MazeEngine.ThemeItem[]{
		new ThemeItem(MazeTheme.DUNES, 20f, null)
	};

	public MazeEngine.ThemeItem[] theme
	{
		get
		{
			// Each read builds a new array with a zero-time DUNES item at both ends, so the
			// default list reads as DUNES 0, DUNES 20, DUNES 0.
			List<MazeEngine.ThemeItem> list = new List<MazeEngine.ThemeItem>(_theme);
			list.Add(new MazeEngine.ThemeItem(MazeTheme.DUNES, 0f, null));
			list.Insert(0, new MazeEngine.ThemeItem(MazeTheme.DUNES, 0f, null));
			return list.ToArray();
		}
	}
}

}

namespace MazeEngine {

[Serializable]
public class ThemeItem
{
	public MazeTheme theme;

	public MazeThemeLabel[] themeLabels;
	public float time;

	public ThemeItem(MazeTheme theme, float time, MazeThemeLabel[] labels = null)
	{
		this.theme = theme;
		themeLabels = labels;
		this.time = time;
	}
}

}
