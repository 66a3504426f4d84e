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
	public List<string> _Tags;
	public bool _GiveToCloud;
	public int _Count;
	public string _SceneRestricted;
	public string _GentlemanRestricted;
	public string _OwnedPredicateID;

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
		_Tags = new List<string>(Array.ConvertAll(__Tags.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries), s => s.Trim()));
		bool.TryParse(__GiveToCloud, out _GiveToCloud);
		int.TryParse(__Count, NumberStyles.Any, CultureInfo.InvariantCulture, out _Count);
		_SceneRestricted = __SceneRestricted;
		_GentlemanRestricted = __GentlemanRestricted;
		_OwnedPredicateID = __OwnedPredicateID.Trim();
	}

	public string GetStringData(string colID)
	{
		object value = GetType().GetField("_" + colID).GetValue(this);
		return value.ToString();
	}
}

public sealed class AtomsList : IGoogle2uDB
{
	public string[] rowNames = new string[0];

	public List<AtomsListRow> Rows = new List<AtomsListRow>();

	public static AtomsList Instance
	{
		get { throw new NotImplementedException("owned by: Game data, the save file, and the program starting"); }
	}

	public IGoogle2uRow GetGenRow(string in_RowString)
	{
		return GetRow(in_RowString);
	}

	public AtomsListRow GetRow(string in_RowString)
	{
		int index = Array.IndexOf(rowNames, in_RowString);
		return index < 0 ? null : Rows[index];
	}
}

}
