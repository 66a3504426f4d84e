/*
 * Builds the fixed table of the eight built-in gentlemen. GentelmenListRow parses one row's string
 * columns, and GentelmenList creates all rows once, on first access to Instance, with rowNames,
 * rowIds and Rows in a single order. GentelmenListManager copies rowNames and Rows by position
 * into its own lists, so rowNames[i] must name Rows[i].
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{

[Serializable]
public class GentelmenListRow : IGoogle2uRow
{
	public string _Name;
	public string _Spritesheet;
	public int _SpritesheetOffsetX;
	public int _SpritesheetOffsetY;
	public string _VO_ID;
	public string _AnimationScheme;
	public int _PortaitOffsetX;
	public int _PortaitOffsetY;
	public bool _Male;
	/// <summary>
	/// Holds the pipe-separated column, split and trimmed. Each built-in row holds one word, and
	/// each of these words also occurs as a tag in AtomsList.
	/// </summary>
	public List<string> _Vulnerability;
	public string _VulnerabilityDesc;
	public string _VulnerabilityDescShort;
	public string _Bio;
	public bool _Locked;
	public bool _Hidden;
	public int _ToUnlock;
	public int _MultiUnlock;

	/// <summary>
	/// The __ID argument is not stored, and every text column is trimmed. NumberStyles.Any accepts
	/// a sign, so "-1" gives -1, and any failed parse leaves 0 or false.
	/// </summary>
	public GentelmenListRow(string __ID, string __Name, string __Spritesheet, string __SpritesheetOffsetX, string __SpritesheetOffsetY, string __VO_ID, string __AnimationScheme, string __PortaitOffsetX, string __PortaitOffsetY, string __Male, string __Vulnerability, string __VulnerabilityDesc, string __VulnerabilityDescShort, string __Bio, string __Locked, string __Hidden, string __ToUnlock, string __MultiUnlock)
	{
		_Name = __Name.Trim();
		_Spritesheet = __Spritesheet.Trim();
		int.TryParse(__SpritesheetOffsetX, NumberStyles.Any, CultureInfo.InvariantCulture, out _SpritesheetOffsetX);
		int.TryParse(__SpritesheetOffsetY, NumberStyles.Any, CultureInfo.InvariantCulture, out _SpritesheetOffsetY);
		_VO_ID = __VO_ID.Trim();
		_AnimationScheme = __AnimationScheme.Trim();
		int.TryParse(__PortaitOffsetX, NumberStyles.Any, CultureInfo.InvariantCulture, out _PortaitOffsetX);
		int.TryParse(__PortaitOffsetY, NumberStyles.Any, CultureInfo.InvariantCulture, out _PortaitOffsetY);
		bool.TryParse(__Male, out _Male);
		_Vulnerability = new List<string>(Array.ConvertAll(__Vulnerability.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries), s => s.Trim()));
		_VulnerabilityDesc = __VulnerabilityDesc.Trim();
		_VulnerabilityDescShort = __VulnerabilityDescShort.Trim();
		_Bio = __Bio.Trim();
		bool.TryParse(__Locked, out _Locked);
		bool.TryParse(__Hidden, out _Hidden);
		int.TryParse(__ToUnlock, NumberStyles.Any, CultureInfo.InvariantCulture, out _ToUnlock);
		int.TryParse(__MultiUnlock, NumberStyles.Any, CultureInfo.InvariantCulture, out _MultiUnlock);
	}

	/// <summary>
	/// Reads the field "_" plus colID by reflection, so "Bio" reads _Bio. An unknown column makes
	/// GetField return null, and the call then throws.
	/// </summary>
	public string GetStringData(string colID)
	{
		object value = GetType().GetField("_" + colID).GetValue(this);
		return value.ToString();
	}
}

public sealed class GentelmenList : IGoogle2uDB
{
  /// <summary>
  /// IsBuiltInGentelman matches these IDs case-sensitively, and AtomsList's GentlemanRestricted
  /// column uses the same values.
  /// </summary>
  public string[] rowNames = new string[] {
		"Potter",
		"Marilyn",
		"Wizard",
		"Chop",
		"Wisecrack",
		"Fork",
		"Shopkeeper",
		"God",
  };

  public List<GentelmenListRow> Rows = new List<GentelmenListRow>();
  private GentelmenList()
  {
  	// Columns are ID, Name, Spritesheet, its X and Y offsets, VO_ID, AnimationScheme, portrait X
  	// and Y offsets, Male, Vulnerability with its long and short descriptions, Bio, Locked,
  	// Hidden, ToUnlock and MultiUnlock. Spritesheet is an asset name that GentelmenListManager
  	// loads under GFX/Gentelmen/, and every offset here is 0.
  	Rows.Add (new GentelmenListRow ("Potter","Potter Fluffy Gun","potter_fluffy_gun2k_sprite","0","0","potter","potter","0","0","TRUE","AGE","Sensitive about his age","Age","A retired colonel who still polishes his fluffy gun every morning.","FALSE","FALSE","0","-1"));
  	// This is the only row with Male FALSE.
  	Rows.Add (new GentelmenListRow ("Marilyn","Marilyn Morphineus","marilyn_morphineus2k_sprite","0","0","marilyn","marilyn","0","0","FALSE","LOOKS","Sensitive about her looks","Looks","A film star who has never seen a mirror she did not like.","FALSE","FALSE","0","-1"));
  	Rows.Add (new GentelmenListRow ("Wizard","The Wizard","wizard2k_sprite","0","0","wizard","wizard","0","0","TRUE","MAGIC","Sensitive about his magic","Magic","A wizard whose spells mostly turn things into pigeons.","FALSE","FALSE","0","-1"));
  	Rows.Add (new GentelmenListRow ("Chop","Chop Chop","chop2k_sprite","0","0","chop","chop","0","0","TRUE","FOOD","Sensitive about his cooking","Cooking","A cook who has fought every dish he ever served.","FALSE","FALSE","0","-1"));
  	Rows.Add (new GentelmenListRow ("Wisecrack","Wisecrack","wisecrack2k_sprite","0","0","wisecrack","wisecrack","0","0","TRUE","BRAINS","Sensitive about his brains","Brains","A cowboy who thinks he is the smartest man in the west.","FALSE","FALSE","0","-1"));
  	// The last three rows are the only ones with Locked TRUE, with ToUnlock 3, 1 and 2.
  	Rows.Add (new GentelmenListRow ("Fork","Sir Fork","fork2k_sprite","0","0","fork","fork","0","0","TRUE","MONEY","Sensitive about his money","Money","A nobleman who lost his fortune and kept his fork.","TRUE","FALSE","3","-1"));
  	// This is the only row whose MultiUnlock is not -1; it holds 5.
  	Rows.Add (new GentelmenListRow ("Shopkeeper","The Shopkeeper","shopkeeper2k_sprite","0","0","shopkeeper","shopkeeper","0","0","TRUE","SMELL","Sensitive about his smell","Smell","He sells everything, including things nobody wants.","TRUE","FALSE","1","5"));
  	// This is the only row with Hidden TRUE.
  	Rows.Add (new GentelmenListRow ("God","God","god2k_sprite","0","0","god","god","0","0","TRUE","FAMILY","Sensitive about his family","Family","He made the world in six days and this insult in seven.","TRUE","TRUE","2","-1"));
  }

	public static GentelmenList Instance
  {
		get{return NestedGentelmenList.instance;}
	}

  public IGoogle2uRow GetGenRow(string in_RowString)
	{
		return GetRow(in_RowString);
	}

  public GentelmenListRow GetRow(string in_RowString)
	{
		GentelmenListRow row = null;
		try
		{
			// Enum.Parse turns "Chop" into 3, so the result is Rows[3]. An unknown name, null or
			// an out-of-range number ends in the catch below, which logs and returns null.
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
		/// <summary>
		/// These take the values 0 to 7 in declaration order, which must match the order of
		/// rowNames and Rows.
		/// </summary>
		Potter,
		Marilyn,
		Wizard,
		Chop,
		Wisecrack,
		Fork,
		Shopkeeper,
		God,
	}

	// Nested Class for lazy thread-safe singleton
	class NestedGentelmenList
	{
		static NestedGentelmenList() {}
		internal static readonly GentelmenList instance = new GentelmenList();
	}
}

}
