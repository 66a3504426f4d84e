/*
 * Holds a fixed table of five single-player stages. Each stage is parsed from raw strings into a
 * SingleModeRow holding a scene, '|'-separated lists and a role number. SingleMode builds every
 * row once in its private constructor and shares them through a lazily created Instance. Lookups
 * turn a rowIds value or its name into a list index, so the order of rowNames, rowIds and the Add
 * calls must stay aligned. Rows give their values back as strings by position or column name, with
 * lists re-joined by '|'.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{

[Serializable]
public class SingleModeRow : IGoogle2uRow
{
	public string _Scene;
	public List<string> _Gentelmen;
	public int _PlayerRole;
	public List<string> _AI;
	public List<string> _RewardBy;

 /// <summary>
 /// __ID is not stored. Each list argument is split on '|', blank pieces are dropped and the rest
 /// are trimmed, so "fast|long|predicate" gives three entries and "a||b" gives two.
 /// </summary>
 public SingleModeRow(string __ID, string __Scene, string __Gentelmen, string __PlayerRole, string __AI, string __RewardBy)
	{
		_Gentelmen = new List<string>();
		_AI = new List<string>();
		_RewardBy = new List<string>();
		_Scene = __Scene.Trim();
		string[] s_Gentelmen = __Gentelmen.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < s_Gentelmen.Length; ++i)
		{
			_Gentelmen.Add(s_Gentelmen[i].Trim());
		}
		int o_PlayerRole;
		// NumberStyles.Any with the invariant culture accepts a leading sign, so "-1" becomes -1.
		// On failure only an error is logged and _PlayerRole keeps its default of 0.
		if(int.TryParse(__PlayerRole, NumberStyles.Any, CultureInfo.InvariantCulture, out o_PlayerRole))
		_PlayerRole = o_PlayerRole;
		else
		Debug.LogError("Failed To Convert _PlayerRole string: " + __PlayerRole + " to int" );

		string[] s_AI = __AI.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < s_AI.Length; ++i)
		{
			_AI.Add(s_AI[i].Trim());
		}
		string[] s_RewardBy = __RewardBy.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < s_RewardBy.Length; ++i)
		{
			_RewardBy.Add(s_RewardBy[i].Trim());
		}
	}

	/// <summary>
	/// Five is the number of columns reachable through GetStringDataByIndex, indexes 0 to 4, with
	/// the ID not counted.
	/// </summary>
	public int Length
	{
		get { return 5; }
	}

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
		// An index outside 0 to 4 matches no case and returns the empty string.
		string returnS = string.Empty;
		switch(index)
		{
			case 0: returnS = _Scene.ToString(); break;
			// Joining with a bare '|' does not restore spaces removed by trimming, so "GameWin |
			// ComboLength(Min:2)" comes back as "GameWin|ComboLength(Min:2)".
			case 1: returnS = string.Join("|", _Gentelmen.ToArray()); break;
			case 2: returnS = _PlayerRole.ToString(); break;
			case 3: returnS = string.Join("|", _AI.ToArray()); break;
			case 4: returnS = string.Join("|", _RewardBy.ToArray()); break;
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
		// Column names match exactly, including case, and an unknown name returns the empty
		// string.
		switch (colID)
		{
			case "Scene": returnS = _Scene.ToString(); break;
			case "Gentelmen": returnS = string.Join("|", _Gentelmen.ToArray()); break;
			case "PlayerRole": returnS = _PlayerRole.ToString(); break;
			case "AI": returnS = string.Join("|", _AI.ToArray()); break;
			case "RewardBy": returnS = string.Join("|", _RewardBy.ToArray()); break;
		}
		return returnS;
	}
 
	public override string ToString()
	{
		string s = "";
		s += "{Scene : " + _Scene.ToString() + "} ";
		s += "{Gentelmen : " + _Gentelmen.ToString() + "} ";
		s += "{PlayerRole : " + _PlayerRole.ToString() + "} ";
		s += "{AI : " + _AI.ToString() + "} ";
		s += "{RewardBy : " + _RewardBy.ToString() + "} ";
		return s;
	}
}

public sealed class SingleMode : IGoogle2uDB
{
  public string[] rowNames = new string[] {
		"Stage0",
		"Stage1",
		"Stage2",
		"Stage3",
		"Stage4",
  };
  
  public List<SingleModeRow> Rows = new List<SingleModeRow>(); 
  /// <summary>
  /// The Add order fixes each stage's index: Stage0 is Rows[0] through Stage4 at Rows[4]. GetRow
  /// and GetGenRow rely on this matching the rowIds values.
  /// </summary>
  private SingleMode() 
  {
  	Rows.Add (new SingleModeRow ("Stage0","RANDOM","FROM_SCENE","-1","fast_no_finisher","GameWin | BestInsultScore(Min:15) | TotalComebacksUsed(Min:1)"));Rows.Add (new SingleModeRow ("Stage1","RANDOM","FROM_SCENE","-1","fast_no_finisher|fast","GameWin | HPDiffernce(Min:15) | ComboLength(Min:2)"));Rows.Add (new SingleModeRow ("Stage2","RANDOM","FROM_SCENE","-1","fast|long|predicate","GameWin | Rounds2Win(Max:8) | BestInsultScore(Min:25)"));Rows.Add (new SingleModeRow ("Stage3","RANDOM","FROM_SCENE","-1","fast_cont|long_cont|predicate_cont","GameWin | ComboLength(Min:2) | TotalComebacksUsed(Min:3)"));Rows.Add (new SingleModeRow ("Stage4","Money","FROM_SCENE","-1","fast_cont|long_cont|predicate_cont","GameWin | HPDiffernce(Min:35) | BestInsultScore(Min:35)"));;
  }
  
	public static SingleMode Instance 
  {
		get{return NestedSingleMode.instance;}
	}
  
  public IGoogle2uRow GetGenRow(string in_RowString)
	{
		IGoogle2uRow row = null;
		try
		{
			// Enum.Parse maps a name such as "Stage3" to 3, which then indexes Rows. An unknown
			// name throws ArgumentException, which is logged, and null is returned.
			row = Rows[(int) Enum.Parse(typeof(rowIds),in_RowString)];
		}
		catch (ArgumentException)
		{
			Debug.LogError( in_RowString + " is not a member of the rowIds enumeration.");
		}
		return row;
	}
  
  public IGoogle2uRow GetGenRow(rowIds in_RowID)
	{
		IGoogle2uRow row = null;
		try
		{
			// The enum value is cast directly to a list index, so Stage2 reads Rows[2].
			row = Rows[(int) in_RowID];
		}
		catch (KeyNotFoundException ex)
		{
			Debug.LogError(in_RowID + " not found: " + ex.Message);
		}
		return row;
	}
    
  public SingleModeRow GetRow(rowIds in_RowID)
	{
		SingleModeRow row = null;
		try
		{
			row = Rows[(int) in_RowID];
		}
		catch (KeyNotFoundException ex)
		{
			Debug.LogError(in_RowID + " not found: " + ex.Message);
		}
		return row;
	}  
  
  public SingleModeRow GetRow(string in_RowString)
	{
		SingleModeRow row = null;
		try
		{
			row = Rows[(int) Enum.Parse(typeof(rowIds),in_RowString)];
		}
		catch (ArgumentException)
		{
			Debug.LogError( in_RowString + " is not a member of the rowIds enumeration.");
		}
		return row;
	}	
	
	// Enumerate row IDs
	public enum rowIds
	{
		Stage0,
		Stage1,
		Stage2,
		Stage3,
		Stage4,
	}
	
	// Nested Class for lazy thread-safe singleton
	class NestedSingleMode
	{
		/// <summary>
		/// The explicit static constructor delays creating the instance until Instance is first
		/// read. The runtime runs this initializer once, even under concurrent access.
		/// </summary>
		static NestedSingleMode() {}
		internal static readonly SingleMode instance = new SingleMode();
	}
}
} // namespace
