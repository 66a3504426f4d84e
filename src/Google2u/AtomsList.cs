/*
 * Builds a fixed in-code table of 88 text pieces, each with a Type such as OBJECT, VERBPHRASE,
 * PREDICATE, a connector, FINISHER, FAIL or COMEBACK. AtomsListRow turns the string columns of one
 * row into typed fields. AtomsList creates all the rows once, on first access to its Instance
 * singleton. Lookup by ID goes through the rowIds enum, whose values are row positions, so
 * rowNames, rowIds and the Rows.Add calls must list the same IDs in the same order. GetStringData
 * reads any column back as text by its field name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u
{

[Serializable]
public class AtomsListRow : IGoogle2uRow
{
	public string _Type;
	public string _Text;
	public string _TextPlural;
	public string _FinisherAlternative;
	public int _FinisherValue;
	public string _ComboDesc;
	public string _SubstanceGroup;
	public string _FlavourGroup;
	/// <summary>
	/// Holds the pipe-separated Tags column, split and trimmed; an empty column gives an empty
	/// list.
	/// </summary>
	public List<string> _Tags;
	public bool _GiveToCloud;
	public int _Count;
	/// <summary>
	/// _SceneRestricted and _GentlemanRestricted keep the column text exactly as given, without the
	/// Trim that the other text fields get.
	/// </summary>
	public string _SceneRestricted;
	public string _GentlemanRestricted;
	public string _OwnedPredicateID;

	/// <summary>
	/// The __ID argument is not stored, so a row's ID is known only by its position, matched to
	/// rowIds. Text columns are trimmed. Numbers parse invariantly with NumberStyles.Any, and a
	/// failed parse leaves 0 or false, so an empty FinisherValue gives 0.
	/// </summary>
	public AtomsListRow(string __ID, string __Type, string __Text, string __TextPlural, string __FinisherAlternative, string __FinisherValue, string __ComboDesc, string __SubstanceGroup, string __FlavourGroup, string __Tags, string __GiveToCloud, string __Count, string __SceneRestricted, string __GentlemanRestricted, string __OwnedPredicateID)
	{
		_Type = __Type.Trim();
		_Text = __Text.Trim();
		_TextPlural = __TextPlural.Trim();
		_FinisherAlternative = __FinisherAlternative.Trim();
		int.TryParse(__FinisherValue, NumberStyles.Any, CultureInfo.InvariantCulture, out _FinisherValue);
		_ComboDesc = __ComboDesc.Trim();
		_SubstanceGroup = __SubstanceGroup.Trim();
		_FlavourGroup = __FlavourGroup.Trim();
		// Example: "LOOKS|AGE" becomes ["LOOKS", "AGE"], and RemoveEmptyEntries drops the empty
		// pieces of "" or "A||B".
		_Tags = new List<string>(Array.ConvertAll(__Tags.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries), s => s.Trim()));
		// bool.TryParse ignores case, so the sheet's "TRUE" and "FALSE" parse; any other text
		// gives false.
		bool.TryParse(__GiveToCloud, out _GiveToCloud);
		int.TryParse(__Count, NumberStyles.Any, CultureInfo.InvariantCulture, out _Count);
		_SceneRestricted = __SceneRestricted;
		_GentlemanRestricted = __GentlemanRestricted;
		_OwnedPredicateID = __OwnedPredicateID.Trim();
	}

	/// <summary>
	/// Reads the field named "_" plus colID by reflection, case-sensitively, so "Text" reads _Text.
	/// A name with no matching field makes GetField return null, and the call then throws. For
	/// _Tags, ToString gives the list's type name, not the tags.
	/// </summary>
	public string GetStringData(string colID)
	{
		object value = GetType().GetField("_" + colID).GetValue(this);
		return value.ToString();
	}
}

public sealed class AtomsList : IGoogle2uDB
{
  /// <summary>
  /// The 88 row IDs, in the same order as rowIds and Rows.
  /// </summary>
  public string[] rowNames = new string[] {
		"YOUR_MOTHER",
		"YOUR_FATHER",
		"YOUR_ANCESTORS",
		"YOUR_HAT",
		"YOUR_WIG",
		"YOUR_TEETH",
		"YOUR_BRAIN",
		"YOUR_BANK_ACCOUNT",
		"YOUR_BREATH",
		"YOUR_COOKING",
		"YOUR_BEARD",
		"YOUR_WAND",
		"A_GOAT",
		"A_HAMSTER",
		"PIGEONS",
		"A_POTATO",
		"OLD_CHEESE",
		"A_PENSIONER",
		"OLD_SOCKS",
		"A_BROKEN_CLOCK",
		"A_PENNILESS_DUKE",
		"A_TIN_OF_BEANS",
		"A_TUMBLEWEED",
		"A_SWEATY_DUMBBELL",
		"A_GOLD_BAR",
		"A_DRAGON",
		"A_NURSE",
		"A_BLUE_SCREEN",
		"A_PANDA",
		"ZOMBIES",
		"A_SLOT_MACHINE",
		"A_HUNGRY_LION",
		"MY_FLUFFY_GUN",
		"MY_PEARLS",
		"MY_SPELLBOOK",
		"MY_CLEAVER",
		"MY_SIX_SHOOTER",
		"MY_SILVER_FORK",
		"MY_DISCOUNT",
		"MY_THUNDER",
		"SMELLS_LIKE",
		"LOOKS_LIKE",
		"WAS_RAISED_BY",
		"IS_DUMBER_THAN",
		"DANCES_LIKE",
		"IS_UGLIER_THAN",
		"WAS_BEATEN_BY",
		"IS_MARRIED_TO",
		"FLUNKED_OUT_OF_COMMUNITY_COLLEGE",
		"THINKS_THAT",
		"SAID_THAT",
		"DREAMS_THAT",
		"IS_PRETTIER_THAN_YOU",
		"HAS_BETTER_MANNERS",
		"SMELLS_BETTER",
		"AND",
		"BUT",
		"BECAUSE",
		"AND_THATS_A_FACT",
		"GOOD_DAY_SIR",
		"YOU_HEARD_ME",
		"CHEERIO",
		"MISTAKE",
		"MUMBLE",
		"POTTER_WEAK_COMEBACK",
		"POTTER_MEDIOCRE_COMEBACK",
		"POTTER_STRONG_COMEBACK",
		"MARILYN_WEAK_COMEBACK",
		"MARILYN_MEDIOCRE_COMEBACK",
		"MARILYN_STRONG_COMEBACK",
		"WIZARD_WEAK_COMEBACK",
		"WIZARD_MEDIOCRE_COMEBACK",
		"WIZARD_STRONG_COMEBACK",
		"CHOP_WEAK_COMEBACK",
		"CHOP_MEDIOCRE_COMEBACK",
		"CHOP_STRONG_COMEBACK",
		"WISECRACK_WEAK_COMEBACK",
		"WISECRACK_MEDIOCRE_COMEBACK",
		"WISECRACK_STRONG_COMEBACK",
		"FORK_WEAK_COMEBACK",
		"FORK_MEDIOCRE_COMEBACK",
		"FORK_STRONG_COMEBACK",
		"SHOPKEEPER_WEAK_COMEBACK",
		"SHOPKEEPER_MEDIOCRE_COMEBACK",
		"SHOPKEEPER_STRONG_COMEBACK",
		"GOD_WEAK_COMEBACK",
		"GOD_MEDIOCRE_COMEBACK",
		"GOD_STRONG_COMEBACK",
  };

  /// <summary>
  /// Filled once by the private constructor in rowIds order, which GetRow depends on: Rows[i] is
  /// the row for rowIds value i.
  /// </summary>
  public List<AtomsListRow> Rows = new List<AtomsListRow>();
  /// <summary>
  /// Private, so the only instance is the one reached through Instance.
  /// </summary>
  private AtomsList()
  {
  	// Column order is ID, Type, Text, TextPlural, FinisherAlternative, FinisherValue, ComboDesc,
  	// SubstanceGroup, FlavourGroup, Tags, GiveToCloud, Count, SceneRestricted,
  	// GentlemanRestricted, OwnedPredicateID. The first twelve rows are OBJECT rows beginning with
  	// "your". An object with only a plural form leaves Text empty and fills TextPlural, as
  	// YOUR_ANCESTORS does.
  	Rows.Add (new AtomsListRow ("YOUR_MOTHER","OBJECT","your mother","","","0","","FAMILY","RUDE","FAMILY","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("YOUR_FATHER","OBJECT","your father","","","0","","FAMILY","POSH","FAMILY","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("YOUR_ANCESTORS","OBJECT","","your ancestors","","0","","FAMILY","POSH","FAMILY","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("YOUR_HAT","OBJECT","your hat","","","0","","CLOTHES","POSH","LOOKS","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("YOUR_WIG","OBJECT","your wig","","","0","","CLOTHES","RUDE","LOOKS|AGE","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("YOUR_TEETH","OBJECT","","your teeth","","0","","BODY","RUDE","LOOKS","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("YOUR_BRAIN","OBJECT","your brain","","","0","","BODY","POSH","BRAINS","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("YOUR_BANK_ACCOUNT","OBJECT","your bank account","","","0","","MONEY","POSH","MONEY","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("YOUR_BREATH","OBJECT","your breath","","","0","","BODY","RUDE","SMELL","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("YOUR_COOKING","OBJECT","your cooking","","","0","","FOOD","RUDE","FOOD","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("YOUR_BEARD","OBJECT","your beard","","","0","","BODY","POSH","AGE","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("YOUR_WAND","OBJECT","your wand","","","0","","MAGIC","POSH","MAGIC","TRUE","2","","",""));
  	// These OBJECT rows have no possessive; like the rows above they have Count 2, and some carry
  	// no tag at all.
  	Rows.Add (new AtomsListRow ("A_GOAT","OBJECT","a goat","","","0","","ANIMAL","RUDE","","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("A_HAMSTER","OBJECT","a hamster","","","0","","ANIMAL","POSH","","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("PIGEONS","OBJECT","","pigeons","","0","","ANIMAL","RUDE","MAGIC","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("A_POTATO","OBJECT","a potato","","","0","","FOOD","POSH","BRAINS","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("OLD_CHEESE","OBJECT","old cheese","","","0","","FOOD","RUDE","SMELL","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("A_PENSIONER","OBJECT","a pensioner","","","0","","PEOPLE","POSH","AGE","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("OLD_SOCKS","OBJECT","","old socks","","0","","CLOTHES","RUDE","SMELL","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("A_BROKEN_CLOCK","OBJECT","a broken clock","","","0","","THINGS","POSH","AGE","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("A_PENNILESS_DUKE","OBJECT","a penniless duke","","","0","","PEOPLE","POSH","MONEY","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("A_TIN_OF_BEANS","OBJECT","a tin of beans","","","0","","FOOD","RUDE","FOOD","TRUE","2","","",""));
  	// Ten OBJECT rows with Count 1, each naming a different scene in SceneRestricted; all are RUDE
  	// with SubstanceGroup PLACE.
  	Rows.Add (new AtomsListRow ("A_TUMBLEWEED","OBJECT","a tumbleweed","","","0","","PLACE","RUDE","","TRUE","1","WestWorld","",""));
  	Rows.Add (new AtomsListRow ("A_SWEATY_DUMBBELL","OBJECT","a sweaty dumbbell","","","0","","PLACE","RUDE","","TRUE","1","Gym","",""));
  	Rows.Add (new AtomsListRow ("A_GOLD_BAR","OBJECT","a gold bar","","","0","","PLACE","RUDE","","TRUE","1","Money","",""));
  	Rows.Add (new AtomsListRow ("A_DRAGON","OBJECT","a dragon","","","0","","PLACE","RUDE","","TRUE","1","HobbitCave","",""));
  	Rows.Add (new AtomsListRow ("A_NURSE","OBJECT","a nurse","","","0","","PLACE","RUDE","","TRUE","1","NursingHome","",""));
  	Rows.Add (new AtomsListRow ("A_BLUE_SCREEN","OBJECT","a blue screen","","","0","","PLACE","RUDE","","TRUE","1","GreenScreen","",""));
  	Rows.Add (new AtomsListRow ("A_PANDA","OBJECT","a panda","","","0","","PLACE","RUDE","","TRUE","1","Asia","",""));
  	Rows.Add (new AtomsListRow ("ZOMBIES","OBJECT","","zombies","","0","","PLACE","RUDE","","TRUE","1","Cemetery","",""));
  	Rows.Add (new AtomsListRow ("A_SLOT_MACHINE","OBJECT","a slot machine","","","0","","PLACE","RUDE","","TRUE","1","Casino","",""));
  	Rows.Add (new AtomsListRow ("A_HUNGRY_LION","OBJECT","a hungry lion","","","0","","PLACE","RUDE","","TRUE","1","Gladiators","",""));
  	// Eight MY_ objects with Count 1, one per gentleman. GentlemanRestricted holds an ID from
  	// GentelmenList's rowNames, Potter through God, and the rows follow that list's order.
  	Rows.Add (new AtomsListRow ("MY_FLUFFY_GUN","OBJECT","my fluffy gun","","","0","","PERSONAL","POSH","","TRUE","1","","Potter",""));
  	Rows.Add (new AtomsListRow ("MY_PEARLS","OBJECT","my pearls","","","0","","PERSONAL","POSH","","TRUE","1","","Marilyn",""));
  	Rows.Add (new AtomsListRow ("MY_SPELLBOOK","OBJECT","my spellbook","","","0","","PERSONAL","POSH","","TRUE","1","","Wizard",""));
  	Rows.Add (new AtomsListRow ("MY_CLEAVER","OBJECT","my cleaver","","","0","","PERSONAL","POSH","","TRUE","1","","Chop",""));
  	Rows.Add (new AtomsListRow ("MY_SIX_SHOOTER","OBJECT","my six-shooter","","","0","","PERSONAL","POSH","","TRUE","1","","Wisecrack",""));
  	Rows.Add (new AtomsListRow ("MY_SILVER_FORK","OBJECT","my silver fork","","","0","","PERSONAL","POSH","","TRUE","1","","Fork",""));
  	Rows.Add (new AtomsListRow ("MY_DISCOUNT","OBJECT","my discount","","","0","","PERSONAL","POSH","","TRUE","1","","Shopkeeper",""));
  	Rows.Add (new AtomsListRow ("MY_THUNDER","OBJECT","my thunder","","","0","","PERSONAL","POSH","","TRUE","1","","God",""));
  	// In VERBPHRASE rows, Text is the singular verb form and TextPlural the plural one, as in
  	// "smells like" and "smell like". Most of their SubstanceGroup words, such as SMELL or LOOKS,
  	// also appear in the objects' Tags column.
  	Rows.Add (new AtomsListRow ("SMELLS_LIKE","VERBPHRASE","smells like","smell like","","0","","SMELL","RUDE","","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("LOOKS_LIKE","VERBPHRASE","looks like","look like","","0","","LOOKS","RUDE","","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("WAS_RAISED_BY","VERBPHRASE","was raised by","were raised by","","0","","FAMILY","POSH","","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("IS_DUMBER_THAN","VERBPHRASE","is dumber than","are dumber than","","0","","BRAINS","RUDE","","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("DANCES_LIKE","VERBPHRASE","dances like","dance like","","0","","MOVES","POSH","","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("IS_UGLIER_THAN","VERBPHRASE","is uglier than","are uglier than","","0","","LOOKS","RUDE","","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("WAS_BEATEN_BY","VERBPHRASE","was beaten by","were beaten by","","0","","FIGHT","POSH","","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("IS_MARRIED_TO","VERBPHRASE","is married to","are married to","","0","","FAMILY","POSH","","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("FLUNKED_OUT_OF_COMMUNITY_COLLEGE","VERBPHRASE","flunked out of community college with","flunked out of community college with","","0","","BRAINS","POSH","","TRUE","2","","",""));
  	// These three rows name a PREDICATE row in OwnedPredicateID: THINKS_THAT names
  	// IS_PRETTIER_THAN_YOU, SAID_THAT names HAS_BETTER_MANNERS, and DREAMS_THAT names
  	// SMELLS_BETTER. No other row fills that column.
  	Rows.Add (new AtomsListRow ("THINKS_THAT","VERBPHRASE","thinks that","think that","","0","","BRAINS","POSH","","TRUE","2","","","IS_PRETTIER_THAN_YOU"));
  	Rows.Add (new AtomsListRow ("SAID_THAT","VERBPHRASE","said that","said that","","0","","FAMILY","RUDE","","TRUE","2","","","HAS_BETTER_MANNERS"));
  	Rows.Add (new AtomsListRow ("DREAMS_THAT","VERBPHRASE","dreams that","dream that","","0","","MAGIC","POSH","","TRUE","2","","","SMELLS_BETTER"));
  	// The three PREDICATE rows, each with Count 1 and both singular and plural text.
  	Rows.Add (new AtomsListRow ("IS_PRETTIER_THAN_YOU","PREDICATE","is prettier than you","are prettier than you","","0","","LOOKS","POSH","","TRUE","1","","",""));
  	Rows.Add (new AtomsListRow ("HAS_BETTER_MANNERS","PREDICATE","has better manners","have better manners","","0","","FAMILY","POSH","","TRUE","1","","",""));
  	Rows.Add (new AtomsListRow ("SMELLS_BETTER","PREDICATE","smells better","smell better","","0","","SMELL","POSH","","TRUE","1","","",""));
  	// In the connector rows, each row has its own Type and no groups, tags or plural text.
  	Rows.Add (new AtomsListRow ("AND","AND_CONNECTOR","and","","","0","","","","","TRUE","1","","",""));
  	Rows.Add (new AtomsListRow ("BUT","BUT_CONNECTOR","but","","","0","","","","","TRUE","1","","",""));
  	Rows.Add (new AtomsListRow ("BECAUSE","BECAUSE_CONNECTOR","because","","","0","","","","","TRUE","1","","",""));
  	// FINISHER rows carry a FinisherValue of 2, 3, 1 and 2 in order, and put the form addressed to
  	// many listeners in FinisherAlternative.
  	Rows.Add (new AtomsListRow ("AND_THATS_A_FACT","FINISHER","and that's a fact!","","and those are facts!","2","","","POSH","","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("GOOD_DAY_SIR","FINISHER","good day, sir!","","good day to you all, sir!","3","","","POSH","","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("YOU_HEARD_ME","FINISHER","you heard me!","","you all heard me!","1","","","POSH","","TRUE","2","","",""));
  	Rows.Add (new AtomsListRow ("CHEERIO","FINISHER","cheerio!","","cheerio, all of you!","2","","","POSH","","TRUE","2","","",""));
  	// FAIL rows are the first with GiveToCloud FALSE and Count 0; every row above them has
  	// GiveToCloud TRUE.
  	Rows.Add (new AtomsListRow ("MISTAKE","FAIL","uhm... eh...","","","0","","","","","FALSE","0","","",""));
  	Rows.Add (new AtomsListRow ("MUMBLE","FAIL","mumble mumble...","","","0","","","","","FALSE","0","","",""));
  	// There are 24 COMEBACK rows, three per gentleman in GentelmenList order. WEAK, MEDIOCRE and
  	// STRONG have FinisherValue 2, 4 and 6, with a Tags value naming that strength.
  	// GentlemanRestricted holds the gentleman's ID, GiveToCloud is FALSE and Count is 0.
  	Rows.Add (new AtomsListRow ("POTTER_WEAK_COMEBACK","COMEBACK","said the old fool!","","","2","","","","WEAK_COMEBACK","FALSE","0","","Potter",""));
  	Rows.Add (new AtomsListRow ("POTTER_MEDIOCRE_COMEBACK","COMEBACK","and I was there, young man!","","","4","","","","MEDIOCRE_COMEBACK","FALSE","0","","Potter",""));
  	Rows.Add (new AtomsListRow ("POTTER_STRONG_COMEBACK","COMEBACK","in the name of the fluffy gun!","","","6","","","","STRONG_COMEBACK","FALSE","0","","Potter",""));
  	Rows.Add (new AtomsListRow ("MARILYN_WEAK_COMEBACK","COMEBACK","darling, please!","","","2","","","","WEAK_COMEBACK","FALSE","0","","Marilyn",""));
  	Rows.Add (new AtomsListRow ("MARILYN_MEDIOCRE_COMEBACK","COMEBACK","said nobody on a red carpet!","","","4","","","","MEDIOCRE_COMEBACK","FALSE","0","","Marilyn",""));
  	Rows.Add (new AtomsListRow ("MARILYN_STRONG_COMEBACK","COMEBACK","and that is why I am the star!","","","6","","","","STRONG_COMEBACK","FALSE","0","","Marilyn",""));
  	Rows.Add (new AtomsListRow ("WIZARD_WEAK_COMEBACK","COMEBACK","by my beard!","","","2","","","","WEAK_COMEBACK","FALSE","0","","Wizard",""));
  	Rows.Add (new AtomsListRow ("WIZARD_MEDIOCRE_COMEBACK","COMEBACK","as the stars foretold!","","","4","","","","MEDIOCRE_COMEBACK","FALSE","0","","Wizard",""));
  	Rows.Add (new AtomsListRow ("WIZARD_STRONG_COMEBACK","COMEBACK","and poof, you are a pigeon!","","","6","","","","STRONG_COMEBACK","FALSE","0","","Wizard",""));
  	Rows.Add (new AtomsListRow ("CHOP_WEAK_COMEBACK","COMEBACK","chop chop!","","","2","","","","WEAK_COMEBACK","FALSE","0","","Chop",""));
  	Rows.Add (new AtomsListRow ("CHOP_MEDIOCRE_COMEBACK","COMEBACK","and I have cooked worse than you!","","","4","","","","MEDIOCRE_COMEBACK","FALSE","0","","Chop",""));
  	Rows.Add (new AtomsListRow ("CHOP_STRONG_COMEBACK","COMEBACK","served cold, like revenge!","","","6","","","","STRONG_COMEBACK","FALSE","0","","Chop",""));
  	Rows.Add (new AtomsListRow ("WISECRACK_WEAK_COMEBACK","COMEBACK","reckon so!","","","2","","","","WEAK_COMEBACK","FALSE","0","","Wisecrack",""));
  	Rows.Add (new AtomsListRow ("WISECRACK_MEDIOCRE_COMEBACK","COMEBACK","said the slowest gun in the west!","","","4","","","","MEDIOCRE_COMEBACK","FALSE","0","","Wisecrack",""));
  	Rows.Add (new AtomsListRow ("WISECRACK_STRONG_COMEBACK","COMEBACK","and that is the smartest thing said today!","","","6","","","","STRONG_COMEBACK","FALSE","0","","Wisecrack",""));
  	Rows.Add (new AtomsListRow ("FORK_WEAK_COMEBACK","COMEBACK","how common!","","","2","","","","WEAK_COMEBACK","FALSE","0","","Fork",""));
  	Rows.Add (new AtomsListRow ("FORK_MEDIOCRE_COMEBACK","COMEBACK","said the man without a title!","","","4","","","","MEDIOCRE_COMEBACK","FALSE","0","","Fork",""));
  	Rows.Add (new AtomsListRow ("FORK_STRONG_COMEBACK","COMEBACK","and I say that with a silver fork!","","","6","","","","STRONG_COMEBACK","FALSE","0","","Fork",""));
  	Rows.Add (new AtomsListRow ("SHOPKEEPER_WEAK_COMEBACK","COMEBACK","no refunds!","","","2","","","","WEAK_COMEBACK","FALSE","0","","Shopkeeper",""));
  	Rows.Add (new AtomsListRow ("SHOPKEEPER_MEDIOCRE_COMEBACK","COMEBACK","and that is on sale today!","","","4","","","","MEDIOCRE_COMEBACK","FALSE","0","","Shopkeeper",""));
  	Rows.Add (new AtomsListRow ("SHOPKEEPER_STRONG_COMEBACK","COMEBACK","and you cannot afford it!","","","6","","","","STRONG_COMEBACK","FALSE","0","","Shopkeeper",""));
  	Rows.Add (new AtomsListRow ("GOD_WEAK_COMEBACK","COMEBACK","heavens!","","","2","","","","WEAK_COMEBACK","FALSE","0","","God",""));
  	Rows.Add (new AtomsListRow ("GOD_MEDIOCRE_COMEBACK","COMEBACK","and I have seen it all!","","","4","","","","MEDIOCRE_COMEBACK","FALSE","0","","God",""));
  	Rows.Add (new AtomsListRow ("GOD_STRONG_COMEBACK","COMEBACK","amen to that!","","","6","","","","STRONG_COMEBACK","FALSE","0","","God",""));
  }

	/// <summary>
	/// The first read of Instance makes the nested class build the single AtomsList, which fills
	/// Rows once.
	/// </summary>
	public static AtomsList Instance
  {
		get{return NestedAtomsList.instance;}
	}

  /// <summary>
  /// IGoogle2uDB entry point; it returns GetRow's result as the interface type.
  /// </summary>
  public IGoogle2uRow GetGenRow(string in_RowString)
	{
		return GetRow(in_RowString);
	}

  public AtomsListRow GetRow(string in_RowString)
	{
		AtomsListRow row = null;
		try
		{
			// Enum.Parse maps the name to its rowIds value, which doubles as the Rows index:
			// "A_GOAT" gives 12 and so Rows[12]. Matching is case-sensitive. A numeric string
			// parses too: "5" gives Rows[5], while "200" parses but runs past the end of Rows.
			// That ArgumentOutOfRangeException, like the ArgumentNullException for null, derives
			// from ArgumentException and is caught below.
			row = Rows[(int) Enum.Parse(typeof(rowIds),in_RowString)];
		}
		catch (ArgumentException)
		{
			// Any caught ArgumentException is logged with this message and null is returned, so
			// callers get null rather than an exception.
			Debug.LogError( in_RowString + " is not a member of the rowIds enumeration.");
		}
		return row;
	}

	// Enumerate row IDs
	public enum rowIds
	{
		/// <summary>
		/// Declaration order gives the values 0 to 87 and must match Rows. Moving, adding or
		/// removing a name without the same change to Rows makes GetRow return the wrong row.
		/// </summary>
		YOUR_MOTHER,
		YOUR_FATHER,
		YOUR_ANCESTORS,
		YOUR_HAT,
		YOUR_WIG,
		YOUR_TEETH,
		YOUR_BRAIN,
		YOUR_BANK_ACCOUNT,
		YOUR_BREATH,
		YOUR_COOKING,
		YOUR_BEARD,
		YOUR_WAND,
		A_GOAT,
		A_HAMSTER,
		PIGEONS,
		A_POTATO,
		OLD_CHEESE,
		A_PENSIONER,
		OLD_SOCKS,
		A_BROKEN_CLOCK,
		A_PENNILESS_DUKE,
		A_TIN_OF_BEANS,
		A_TUMBLEWEED,
		A_SWEATY_DUMBBELL,
		A_GOLD_BAR,
		A_DRAGON,
		A_NURSE,
		A_BLUE_SCREEN,
		A_PANDA,
		ZOMBIES,
		A_SLOT_MACHINE,
		A_HUNGRY_LION,
		MY_FLUFFY_GUN,
		MY_PEARLS,
		MY_SPELLBOOK,
		MY_CLEAVER,
		MY_SIX_SHOOTER,
		MY_SILVER_FORK,
		MY_DISCOUNT,
		MY_THUNDER,
		SMELLS_LIKE,
		LOOKS_LIKE,
		WAS_RAISED_BY,
		IS_DUMBER_THAN,
		DANCES_LIKE,
		IS_UGLIER_THAN,
		WAS_BEATEN_BY,
		IS_MARRIED_TO,
		FLUNKED_OUT_OF_COMMUNITY_COLLEGE,
		THINKS_THAT,
		SAID_THAT,
		DREAMS_THAT,
		IS_PRETTIER_THAN_YOU,
		HAS_BETTER_MANNERS,
		SMELLS_BETTER,
		AND,
		BUT,
		BECAUSE,
		AND_THATS_A_FACT,
		GOOD_DAY_SIR,
		YOU_HEARD_ME,
		CHEERIO,
		MISTAKE,
		MUMBLE,
		/// <summary>
		/// POTTER_WEAK_COMEBACK is 64; from here each gentleman takes three consecutive values, so
		/// God's comebacks are 85 to 87.
		/// </summary>
		POTTER_WEAK_COMEBACK,
		POTTER_MEDIOCRE_COMEBACK,
		POTTER_STRONG_COMEBACK,
		MARILYN_WEAK_COMEBACK,
		MARILYN_MEDIOCRE_COMEBACK,
		MARILYN_STRONG_COMEBACK,
		WIZARD_WEAK_COMEBACK,
		WIZARD_MEDIOCRE_COMEBACK,
		WIZARD_STRONG_COMEBACK,
		CHOP_WEAK_COMEBACK,
		CHOP_MEDIOCRE_COMEBACK,
		CHOP_STRONG_COMEBACK,
		WISECRACK_WEAK_COMEBACK,
		WISECRACK_MEDIOCRE_COMEBACK,
		WISECRACK_STRONG_COMEBACK,
		FORK_WEAK_COMEBACK,
		FORK_MEDIOCRE_COMEBACK,
		FORK_STRONG_COMEBACK,
		SHOPKEEPER_WEAK_COMEBACK,
		SHOPKEEPER_MEDIOCRE_COMEBACK,
		SHOPKEEPER_STRONG_COMEBACK,
		GOD_WEAK_COMEBACK,
		GOD_MEDIOCRE_COMEBACK,
		GOD_STRONG_COMEBACK,
	}

	// Nested Class for lazy thread-safe singleton
	class NestedAtomsList
	{
		/// <summary>
		/// An explicit static constructor keeps the runtime from running the field initializer
		/// before first use of the nested class, so the AtomsList is built on the first read of
		/// Instance.
		/// </summary>
		static NestedAtomsList() {}
		internal static readonly AtomsList instance = new AtomsList();
	}
}

}
