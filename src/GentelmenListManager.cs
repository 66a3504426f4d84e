using System;
using System.Collections.Generic;
using UnityEngine;
using Google2u;

public static class GentelmenListManager
{
	private const string Data = "owned by: Game data, the save file, and the program starting";

	public class AdditionalVO
	{
		public string _VO_ID;
		public string _Path;
	}

	public class AdditionalSpritesheet
	{
		public string _Spritesheet_ID;
		public string _Path;
	}

	public static List<AdditionalVO> AdditionalVOList = new List<AdditionalVO>();
	public static List<AdditionalSpritesheet> AdditionalSpritesheetList = new List<AdditionalSpritesheet>();

	public static List<Texture2D> AllGentelmenAtlasTextures = new List<Texture2D>();
	public static List<Texture2D> AllGentelmenAtlasTexturesInMenuBackup = new List<Texture2D>();
	public static Rect AllGentelmenAtlasTextureLastFrameRect;
	public static float AllGentelmenAtlasTextureLastMaxTop;

	public static void Ini() { throw new NotImplementedException(Data); }
	public static void Reset() { throw new NotImplementedException(Data); }
	public static GentelmenListRow GetGentelmanDesc(string gentelmanID, bool onlyBuiltIn = false) { throw new NotImplementedException(Data); }
	public static GentelmenListRow GetGentelmanDescByIndex(int index) { throw new NotImplementedException(Data); }
	public static string GetGentelmanNameByIndex(int index) { throw new NotImplementedException(Data); }
	public static string[] GetGentelmanNames() { throw new NotImplementedException(Data); }
	public static List<GentelmenListRow> GetGentelmanList(bool onlyBuiltIn, bool onlyAvailable) { throw new NotImplementedException(Data); }
	public static string GetGentelmanIDByGentelmenListRow(GentelmenListRow row) { throw new NotImplementedException(Data); }
	public static bool IsBuiltInGentelman(string gentelmanID) { throw new NotImplementedException(Data); }
	public static bool IsGentelmanAvailableInGame(string gentelmanID) { throw new NotImplementedException(Data); }
	public static bool IsGentelmanAvailableInGame(GentelmenListRow row) { throw new NotImplementedException(Data); }
	public static bool CheckVOIsBuiltIn(string voID) { throw new NotImplementedException(Data); }
	public static bool CheckSpritesheetIsBuiltIn(string spritesheetID) { throw new NotImplementedException(Data); }
	public static bool AdditionalVOContains(string voID) { throw new NotImplementedException(Data); }
	public static void AddGentelman(string gentelmanID, GentelmenListRow row) { throw new NotImplementedException(Data); }
	public static string GetSpritesheetPath(string gentelmanID) { throw new NotImplementedException(Data); }
	public static Texture2D LoadGentelmanTexture(string path, bool isTempWorkshopGentelman, bool readable) { throw new NotImplementedException(Data); }
	public static Texture2D GetGentelmenAtlasTexturesInMenuBackup(int index) { throw new NotImplementedException(Data); }
	public static void UnloadCachedTextures(Texture2D texture) { throw new NotImplementedException(Data); }
}
