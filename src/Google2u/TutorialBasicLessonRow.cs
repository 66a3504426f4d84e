/*
 * Turns one tutorial-lesson row, given as fifteen raw strings, into typed fields: trimmed text,
 * '|'-separated lists, four flags and a starting player index. The constructor does all parsing
 * once and logs an error instead of throwing when a flag or number cannot be read. The values can
 * then be read back as strings by position 0 to 13, through the indexer or GetStringDataByIndex.
 * They can also be read by column name through GetStringData, with lists re-joined by '|'.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{

[Serializable]
public class TutorialBasicLessonRow : IGoogle2uRow
{
	public string _Type;
	public string _Commentary;
	/// <summary>
	/// Each list field holds the trimmed, non-empty pieces of its '|'-separated cell, so an empty
	/// cell gives an empty list, not null.
	/// </summary>
	public List<string> _Commentary_VO_ID;
	public string _Choice;
	public List<string> _Atom;
	public List<string> _Cloud;
	public List<string> _HandLeft;
	public List<string> _HandRight;
	public bool _EnableHand;
	public bool _EnableTea;
	public bool _EnableFinish;
	public bool _EnableComeback;
	public int _PlayerToStartIndex;
	public string _AIStrategy;

 /// <summary>
 /// __ID is accepted but not kept. The lists are created before any parsing, so they exist even
 /// when a cell yields no pieces. Text and list arguments must be non-null because Trim and Split
 /// are called on them directly.
 /// </summary>
 public TutorialBasicLessonRow(string __ID, string __Type, string __Commentary, string __Commentary_VO_ID, string __Choice, string __Atom, string __Cloud, string __HandLeft, string __HandRight, string __EnableHand, string __EnableTea, string __EnableFinish, string __EnableComeback, string __PlayerToStartIndex, string __AIStrategy)
	{
		_Commentary_VO_ID = new List<string>();
		_Atom = new List<string>();
		_Cloud = new List<string>();
		_HandLeft = new List<string>();
		_HandRight = new List<string>();
		_Type = __Type.Trim();
		_Commentary = __Commentary.Trim();
		// For example "a | b||c" splits into "a ", " b" and "c" once the empty piece is dropped,
		// then trims to a, b, c.
		string[] s_Commentary_VO_ID = __Commentary_VO_ID.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < s_Commentary_VO_ID.Length; ++i)
		{
			_Commentary_VO_ID.Add(s_Commentary_VO_ID[i].Trim());
		}
		_Choice = __Choice.Trim();
		string[] s_Atom = __Atom.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < s_Atom.Length; ++i)
		{
			_Atom.Add(s_Atom[i].Trim());
		}
		string[] s_Cloud = __Cloud.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < s_Cloud.Length; ++i)
		{
			_Cloud.Add(s_Cloud[i].Trim());
		}
		string[] s_HandLeft = __HandLeft.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < s_HandLeft.Length; ++i)
		{
			_HandLeft.Add(s_HandLeft[i].Trim());
		}
		string[] s_HandRight = __HandRight.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < s_HandRight.Length; ++i)
		{
			_HandRight.Add(s_HandRight[i].Trim());
		}
		bool o_EnableHand;
		// bool.TryParse accepts "true" or "false" in any letter case. Anything else logs an error
		// and leaves the flag false.
		if(bool.TryParse(__EnableHand, out o_EnableHand))
		_EnableHand = o_EnableHand;
		else
		Debug.LogError("Failed To Convert _EnableHand string: " + __EnableHand + " to bool" );

		bool o_EnableTea;
		if(bool.TryParse(__EnableTea, out o_EnableTea))
		_EnableTea = o_EnableTea;
		else
		Debug.LogError("Failed To Convert _EnableTea string: " + __EnableTea + " to bool" );

		bool o_EnableFinish;
		if(bool.TryParse(__EnableFinish, out o_EnableFinish))
		_EnableFinish = o_EnableFinish;
		else
		Debug.LogError("Failed To Convert _EnableFinish string: " + __EnableFinish + " to bool" );

		bool o_EnableComeback;
		if(bool.TryParse(__EnableComeback, out o_EnableComeback))
		_EnableComeback = o_EnableComeback;
		else
		Debug.LogError("Failed To Convert _EnableComeback string: " + __EnableComeback + " to bool" );

		int o_PlayerToStartIndex;
		// On failure _PlayerToStartIndex stays 0 and only an error is logged, so afterwards a bad
		// cell cannot be told apart from an explicit 0.
		if(int.TryParse(__PlayerToStartIndex, NumberStyles.Any, CultureInfo.InvariantCulture, out o_PlayerToStartIndex))
		_PlayerToStartIndex = o_PlayerToStartIndex;
		else
		Debug.LogError("Failed To Convert _PlayerToStartIndex string: " + __PlayerToStartIndex + " to int" );

		_AIStrategy = __AIStrategy.Trim();
	}

	/// <summary>
	/// Fourteen counts the readable columns, Type through AIStrategy at indexes 0 to 13, with the
	/// ID excluded.
	/// </summary>
	public int Length
	{
		get { return 14; }
	}

	/// <summary>
	/// Lets callers loop i from 0 to Length - 1 to read every column as text.
	/// </summary>
	public string this[int i]
	{
		get { return GetStringDataByIndex(i); }
	}

	/// <summary>
	/// Return the string data of this object by the corresponding index
	/// </summary>
	/// <returns>The data by index.</returns>
	public string GetStringDataByIndex(int index)
	{
		string returnS = string.Empty;
		// Positions follow the constructor's parameter order without the ID, and any other index
		// returns the empty string.
		switch(index)
		{
			case 0: returnS = _Type.ToString(); break;
			case 1: returnS = _Commentary.ToString(); break;
			case 2: returnS = string.Join("|", _Commentary_VO_ID.ToArray()); break;
			case 3: returnS = _Choice.ToString(); break;
			case 4: returnS = string.Join("|", _Atom.ToArray()); break;
			case 5: returnS = string.Join("|", _Cloud.ToArray()); break;
			case 6: returnS = string.Join("|", _HandLeft.ToArray()); break;
			case 7: returnS = string.Join("|", _HandRight.ToArray()); break;
			// Flags come back as "True" or "False", the format bool.ToString produces, which
			// bool.TryParse can read again.
			case 8: returnS = _EnableHand.ToString(); break;
			case 9: returnS = _EnableTea.ToString(); break;
			case 10: returnS = _EnableFinish.ToString(); break;
			case 11: returnS = _EnableComeback.ToString(); break;
			case 12: returnS = _PlayerToStartIndex.ToString(); break;
			case 13: returnS = _AIStrategy.ToString(); break;
		}
		return returnS;
	}

  /// <summary>
	/// Return the string data of this object by the corresponding column ID
	/// </summary>
	/// <returns>The data by column id.</returns>
	public string GetStringData(string colID)
	{
		string returnS = string.Empty;
		// Names are the field names without the leading underscore and must match exactly,
		// including case. An unknown name returns the empty string.
		switch (colID)
		{
			case "Type": returnS = _Type.ToString(); break;
			case "Commentary": returnS = _Commentary.ToString(); break;
			case "Commentary_VO_ID": returnS = string.Join("|", _Commentary_VO_ID.ToArray()); break;
			case "Choice": returnS = _Choice.ToString(); break;
			case "Atom": returnS = string.Join("|", _Atom.ToArray()); break;
			case "Cloud": returnS = string.Join("|", _Cloud.ToArray()); break;
			case "HandLeft": returnS = string.Join("|", _HandLeft.ToArray()); break;
			case "HandRight": returnS = string.Join("|", _HandRight.ToArray()); break;
			case "EnableHand": returnS = _EnableHand.ToString(); break;
			case "EnableTea": returnS = _EnableTea.ToString(); break;
			case "EnableFinish": returnS = _EnableFinish.ToString(); break;
			case "EnableComeback": returnS = _EnableComeback.ToString(); break;
			case "PlayerToStartIndex": returnS = _PlayerToStartIndex.ToString(); break;
			case "AIStrategy": returnS = _AIStrategy.ToString(); break;
		}
		return returnS;
	}
 
	public override string ToString()
	{
		string s = "";
		s += "{Type : " + _Type.ToString() + "} ";
		s += "{Commentary : " + _Commentary.ToString() + "} ";
		s += "{Commentary_VO_ID : " + _Commentary_VO_ID.ToString() + "} ";
		s += "{Choice : " + _Choice.ToString() + "} ";
		s += "{Atom : " + _Atom.ToString() + "} ";
		s += "{Cloud : " + _Cloud.ToString() + "} ";
		s += "{HandLeft : " + _HandLeft.ToString() + "} ";
		s += "{HandRight : " + _HandRight.ToString() + "} ";
		s += "{EnableHand : " + _EnableHand.ToString() + "} ";
		s += "{EnableTea : " + _EnableTea.ToString() + "} ";
		s += "{EnableFinish : " + _EnableFinish.ToString() + "} ";
		s += "{EnableComeback : " + _EnableComeback.ToString() + "} ";
		s += "{PlayerToStartIndex : " + _PlayerToStartIndex.ToString() + "} ";
		s += "{AIStrategy : " + _AIStrategy.ToString() + "} ";
		return s;
	}
}
} // namespace
