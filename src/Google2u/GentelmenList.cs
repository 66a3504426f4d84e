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
	public List<string> _Vulnerability;
	public string _VulnerabilityDesc;
	public string _VulnerabilityDescShort;
	public string _Bio;
	public bool _Locked;
	public bool _Hidden;
	public int _ToUnlock;
	public int _MultiUnlock;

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

	public string GetStringData(string colID)
	{
		object value = GetType().GetField("_" + colID).GetValue(this);
		return value.ToString();
	}
}

public sealed class GentelmenList : IGoogle2uDB
{
	public string[] rowNames = new string[0];

	public List<GentelmenListRow> Rows = new List<GentelmenListRow>();

	public static GentelmenList Instance
	{
		get { throw new NotImplementedException("owned by: Game data, the save file, and the program starting"); }
	}

	public IGoogle2uRow GetGenRow(string in_RowString)
	{
		return GetRow(in_RowString);
	}

	public GentelmenListRow GetRow(string in_RowString)
	{
		int index = Array.IndexOf(rowNames, in_RowString);
		return index < 0 ? null : Rows[index];
	}
}

}
