/*
 * Gives every fact one entry point: Start resets the log sink and the prefs store, writes the hat
 * strings and given prefs, then starts the scene, and Label reads a UILabel's text by object name.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene through the host's builders, with PlayerPrefs in memory.
/// </summary>
public static class Play
{
	public static void Start(string scene, params (string, object)[] prefs)
	{
		World.Log = s => { };
		PlayerPrefs.path = null;
		if(scene != "Menu")
		{
			// Menu is skipped so that a Menu fact can check that the scene creates these
			// 35-character strings itself.
			PlayerPrefs.SetString("hatunlock", new string('0', 35));
			PlayerPrefs.SetString("hatselect", new string('0', 35));
		}
		foreach(var (key, value) in prefs)
		{
			// The value's runtime type picks the setter; a value that is neither int, float nor
			// string fails the string cast.
			if(value is int) PlayerPrefs.SetInt(key, (int)value);
			else if(value is float) PlayerPrefs.SetFloat(key, (float)value);
			else PlayerPrefs.SetString(key, (string)value);
		}
		Program.Start(scene, 1);
	}

	public static string Label(string name)
	{
		foreach(GameObject go in World.Objects)
		{
			if(go.name == name && go.GetComponent<UILabel>() != null)
			{
				return go.GetComponent<UILabel>().text;
			}
		}
		// Returns null when no object by that name carries a UILabel.
		return null;
	}
}
