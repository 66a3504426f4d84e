/*
 * A fixed table of ten scene rows, filled in the private constructor and reached only through the
 * lazily created Instance. A lookup by name runs GetRow, then Enum.Parse on rowIds, then uses the
 * enum's integer as an index into Rows. So rowIds, rowNames and the order of the Rows.Add calls
 * must stay in step. GetStringData reads any row field by its column name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{

[Serializable]
public class SceneListRow : IGoogle2uRow
{
	public string _UnitySceneName;
	public string _Name;
	public string _Info;
	/// <summary>
	/// In the rows below this equals the row's position in the table, 0 to 9.
	/// </summary>
	public int _PortraitIndex;
	public bool _Hidden;
	public bool _Locked;
	public int _ToUnlock;
	public int _MultiUnlock;
	public string _OwnerGentelmanID;

	/// <summary>
	/// Every column arrives as text, and __ID is not read. Strings are trimmed. Integers parse with
	/// the invariant culture and NumberStyles.Any, so "-1" gives -1. bool.TryParse ignores case, so
	/// "TRUE" gives true. Text that fails to parse leaves 0 or false.
	/// </summary>
	public SceneListRow(string __ID, string __UnitySceneName, string __Name, string __Info, string __PortraitIndex, string __Hidden, string __Locked, string __ToUnlock, string __MultiUnlock, string __OwnerGentelmanID)
	{
		_UnitySceneName = __UnitySceneName.Trim();
		_Name = __Name.Trim();
		_Info = __Info.Trim();
		int.TryParse(__PortraitIndex, NumberStyles.Any, CultureInfo.InvariantCulture, out _PortraitIndex);
		bool.TryParse(__Hidden, out _Hidden);
		bool.TryParse(__Locked, out _Locked);
		int.TryParse(__ToUnlock, NumberStyles.Any, CultureInfo.InvariantCulture, out _ToUnlock);
		int.TryParse(__MultiUnlock, NumberStyles.Any, CultureInfo.InvariantCulture, out _MultiUnlock);
		_OwnerGentelmanID = __OwnerGentelmanID.Trim();
	}

	public string GetStringData(string colID)
	{
		// The column "Info" reads the field _Info, and ToString then gives text such as "3" or
		// "False". A name with no matching public field makes GetField return null, and the call
		// throws.
		object value = GetType().GetField("_" + colID).GetValue(this);
		return value.ToString();
	}
}

public sealed class SceneList : IGoogle2uDB
{
  /// <summary>
  /// Same names in the same order as rowIds and the Rows.Add calls below.
  /// </summary>
  public string[] rowNames = new string[] {
		"WestWorld",
		"Gym",
		"Money",
		"HobbitCave",
		"NursingHome",
		"GreenScreen",
		"Asia",
		"Cemetery",
		"Casino",
		"Gladiators",
  };

  public List<SceneListRow> Rows = new List<SceneListRow>();
  private SceneList()
  {
  	Rows.Add (new SceneListRow ("WestWorld","WestWorld","West World","A dusty saloon town where the train never runs on time.","0","FALSE","FALSE","0","-1","Wisecrack"));
  	Rows.Add (new SceneListRow ("Gym","Gym","The Gym","Sweat, dumbbells and a coach who shouts a lot.","1","FALSE","FALSE","0","-1","Marilyn"));
  	Rows.Add (new SceneListRow ("Money","Money","The Vault","Piles of gold and a very nervous banker.","2","FALSE","TRUE","3","-1","God"));
  	Rows.Add (new SceneListRow ("HobbitCave","HobbitCave","The Cave","A cosy hole in the ground with a dragon problem.","3","FALSE","FALSE","0","-1","Wizard"));
  	Rows.Add (new SceneListRow ("NursingHome","NursingHome","Nursing Home","Bingo at noon, pudding at one, naps all day.","4","FALSE","FALSE","0","-1","Potter"));
  	Rows.Add (new SceneListRow ("GreenScreen","GreenScreen","Green Screen","The studio where every background is a lie.","5","FALSE","FALSE","0","-1","Fork"));
  	Rows.Add (new SceneListRow ("Asia","Asia","The Temple","Cherry blossoms, gongs and a very old master.","6","FALSE","FALSE","0","-1","Chop"));
  	Rows.Add (new SceneListRow ("Cemetery","Cemetery","Cemetery","Quiet neighbours, mostly.","7","FALSE","FALSE","0","-1","Shopkeeper"));
  	Rows.Add (new SceneListRow ("Casino","Casino","Casino","The house always wins, except tonight.","8","FALSE","TRUE","1","-1","Potter"));
  	Rows.Add (new SceneListRow ("Gladiators","Gladiators","The Arena","Lions, sand and an emperor with a thumb.","9","TRUE","TRUE","-1","3","Chop"));
  }

	public static SceneList Instance
  {
		get{return NestedSceneList.instance;}
	}

  public IGoogle2uRow GetGenRow(string in_RowString)
	{
		return GetRow(in_RowString);
	}

  public SceneListRow GetRow(string in_RowString)
	{
		SceneListRow row = null;
		try
		{
			// Enum.Parse is case-sensitive and also accepts digits. "Casino" gives 8 and so
			// Rows[8]. "12" parses to an undefined value 12, and Rows[12] throws
			// ArgumentOutOfRangeException. That exception and the ArgumentNullException of a null
			// name both derive from ArgumentException, so they land in the catch and the result is
			// null.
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
		WestWorld,
		Gym,
		Money,
		HobbitCave,
		NursingHome,
		GreenScreen,
		Asia,
		Cemetery,
		Casino,
		Gladiators,
	}

	// Nested Class for lazy thread-safe singleton
	class NestedSceneList
	{
		/// <summary>
		/// The explicit static constructor keeps the field initializer from running before the
		/// first use of Instance. The runtime's type initialization makes that single creation
		/// thread-safe.
		/// </summary>
		static NestedSceneList() {}
		internal static readonly SceneList instance = new SceneList();
	}
}

}
