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
	public int _PortraitIndex;
	public bool _Hidden;
	public bool _Locked;
	public int _ToUnlock;
	public int _MultiUnlock;
	public string _OwnerGentelmanID;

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
		object value = GetType().GetField("_" + colID).GetValue(this);
		return value.ToString();
	}
}

public sealed class SceneList : IGoogle2uDB
{
	public string[] rowNames = new string[0];

	public List<SceneListRow> Rows = new List<SceneListRow>();

	public static SceneList Instance
	{
		get { throw new NotImplementedException("owned by: Game data, the save file, and the program starting"); }
	}

	public IGoogle2uRow GetGenRow(string in_RowString)
	{
		return GetRow(in_RowString);
	}

	public SceneListRow GetRow(string in_RowString)
	{
		int index = Array.IndexOf(rowNames, in_RowString);
		return index < 0 ? null : Rows[index];
	}
}

}
