/*
 * Keeps the gentlemen in two index-aligned lists, one of IDs and one of rows. Ini or Reset seeds
 * both lists from the GentelmenList singleton, and AddGentelman appends to them or overrides
 * entries. Each ID lookup finds the ID's position in GentelmanIDs and reads the row at that
 * position in Gentelmen. Mod gentlemen are available only through the owned character mods of
 * WorkshopController. Skin textures pass through a cache keyed by path: LoadGentelmanTexture fills
 * it, UnloadCachedTextures removes entries and frees the texture, and Reset drops every entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Google2u;

// The gentlemen of the game: the built-in rows of GentelmenList, then the rows that character mods add,
// with the voice and skin folders that the mods bring and the textures loaded for them.
public static class GentelmenListManager
{
	public class AdditionalVO
	{
		public string _VO_ID;
		public string _Path;
	}

	/// <summary>
	/// LoadGentelmanTexture finds an entry by _Spritesheet_ID, ignoring case, and reads the image
	/// file at _Path.
	/// </summary>
	public class AdditionalSpritesheet
	{
		public string _Spritesheet_ID;
		public string _Path;
	}

	public static List<AdditionalVO> AdditionalVOList = new List<AdditionalVO>();
	public static List<AdditionalSpritesheet> AdditionalSpritesheetList = new List<AdditionalSpritesheet>();

	public static List<Texture2D> AllGentelmenAtlasTextures = new List<Texture2D>();
	/// <summary>
	/// Unlike the other atlas fields, Reset leaves this list untouched;
	/// GetGentelmenAtlasTexturesInMenuBackup reads it by index.
	/// </summary>
	public static List<Texture2D> AllGentelmenAtlasTexturesInMenuBackup = new List<Texture2D>();
	public static Rect AllGentelmenAtlasTextureLastFrameRect;
	public static float AllGentelmenAtlasTextureLastMaxTop;

	private const string BuiltInSpritesheetsPath = "GFX/Gentelmen/";

	/// <summary>
	/// GentelmanIDs[i] is the ID of Gentelmen[i], so any change must touch both lists at the same
	/// index, as AddGentelman does.
	/// </summary>
	private static List<string> GentelmanIDs = new List<string>();
	private static List<GentelmenListRow> Gentelmen = new List<GentelmenListRow>();
	private static Dictionary<string, Texture2D> CachedTextures = new Dictionary<string, Texture2D>();

	public static void Ini()
	{
		// Seeds only when empty, so a second call keeps the gentlemen that AddGentelman added,
		// whereas Reset drops them.
		if (Gentelmen.Count == 0)
		{
			Reset();
		}
	}

	public static void Reset()
	{
		// These are copies of the built-in lists, so AddGentelman never alters
		// GentelmenList.Instance, though the row objects themselves are shared.
		GentelmanIDs = new List<string>(GentelmenList.Instance.rowNames);
		Gentelmen = new List<GentelmenListRow>(GentelmenList.Instance.Rows);
		AdditionalVOList.Clear();
		AdditionalSpritesheetList.Clear();
		CachedTextures.Clear();
		AllGentelmenAtlasTextures.Clear();
		AllGentelmenAtlasTextureLastFrameRect = Rect.zero;
		AllGentelmenAtlasTextureLastMaxTop = 0f;
	}

	public static GentelmenListRow GetGentelmanDesc(string gentelmanID, bool onlyBuiltIn = false)
	{
		int index = GentelmanIDs.IndexOf(gentelmanID);
		// IndexOf is case-sensitive: after Reset, "Fork" finds index 5 and "fork" returns null.
		// With onlyBuiltIn set, a mod ID also returns null.
		if (index < 0 || (onlyBuiltIn && !IsBuiltInGentelman(gentelmanID)))
		{
			return null;
		}
		return Gentelmen[index];
	}

	public static GentelmenListRow GetGentelmanDescByIndex(int index)
	{
		return Gentelmen[index];
	}

	public static string GetGentelmanNameByIndex(int index)
	{
		return GentelmanIDs[index];
	}

	public static string[] GetGentelmanNames()
	{
		return GentelmanIDs.ToArray();
	}

	public static List<GentelmenListRow> GetGentelmanList(bool onlyBuiltIn, bool onlyAvailable)
	{
		List<GentelmenListRow> list = new List<GentelmenListRow>();
		for (int i = 0; i < Gentelmen.Count; i++)
		{
			// Both filters test the ID, so a built-in ID whose row AddGentelman replaced still
			// passes onlyBuiltIn. Results keep the stored order, with the built-ins first after
			// Reset.
			if ((!onlyBuiltIn || IsBuiltInGentelman(GentelmanIDs[i])) && (!onlyAvailable || IsGentelmanAvailableInGame(GentelmanIDs[i])))
			{
				list.Add(Gentelmen[i]);
			}
		}
		return list;
	}

	public static string GetGentelmanIDByGentelmenListRow(GentelmenListRow row)
	{
		// GentelmenListRow doesn't override Equals, so only the very same row object is found; an
		// equal copy gives string.Empty.
		int index = Gentelmen.IndexOf(row);
		return index < 0 ? string.Empty : GentelmanIDs[index];
	}

	public static bool IsBuiltInGentelman(string gentelmanID)
	{
		return Array.IndexOf(GentelmenList.Instance.rowNames, gentelmanID) >= 0;
	}

	// A mod's gentleman takes part in the game only while its mod is active.
	public static bool IsGentelmanAvailableInGame(string gentelmanID)
	{
		return IsBuiltInGentelman(gentelmanID) || WorkshopController.Instance.AllOwnedCharacterMods.Exists(
			mod => mod._InternalData.ID == gentelmanID && mod._InternalData.State == WorkshopController.EModState.ACTIVE);
	}

	public static bool IsGentelmanAvailableInGame(GentelmenListRow row)
	{
		return IsGentelmanAvailableInGame(GetGentelmanIDByGentelmenListRow(row));
	}

	public static bool CheckVOIsBuiltIn(string voID)
	{
		return GentelmenList.Instance.Rows.Exists(row => string.Equals(row._VO_ID, voID, StringComparison.OrdinalIgnoreCase));
	}

	public static bool CheckSpritesheetIsBuiltIn(string spritesheetID)
	{
		return GentelmenList.Instance.Rows.Exists(row => string.Equals(row._Spritesheet, spritesheetID, StringComparison.OrdinalIgnoreCase));
	}

	public static bool AdditionalVOContains(string voID)
	{
		return AdditionalVOList.Exists(vo => string.Equals(vo._VO_ID, voID, StringComparison.OrdinalIgnoreCase));
	}

	public static void AddGentelman(string gentelmanID, GentelmenListRow row)
	{
		int index = GentelmanIDs.IndexOf(gentelmanID);
		// A known ID keeps its position and takes the new row. A new ID goes to the end, so the
		// built-in indices 0 to 7 stay put after Reset.
		if (index >= 0)
		{
			Gentelmen[index] = row;
			return;
		}
		GentelmanIDs.Add(gentelmanID);
		Gentelmen.Add(row);
	}

	public static string GetSpritesheetPath(string gentelmanID)
	{
		GentelmenListRow row = GetGentelmanDesc(gentelmanID);
		return row == null ? string.Empty : row._Spritesheet;
	}

	// A built-in skin is an asset under Resources; a mod's skin is the .png file that its mod brought, or a path to one.
	public static Texture2D LoadGentelmanTexture(string path, bool isTempWorkshopGentelman, bool readable)
	{
		Texture2D texture;
		// Temporary workshop gentlemen skip the cache for both reading and writing. The texture
		// test uses Unity's object truth check, so a cached null or destroyed texture counts as a
		// miss and is loaded again.
		if (!isTempWorkshopGentelman && CachedTextures.TryGetValue(path, out texture) && texture)
		{
			return texture;
		}

		AdditionalSpritesheet modSkin = AdditionalSpritesheetList.Find(sheet => string.Equals(sheet._Spritesheet_ID, path, StringComparison.OrdinalIgnoreCase));
		string file = modSkin != null ? modSkin._Path : path;
		// A path containing ".png" anywhere, in any case, is read from disk even without a mod
		// entry; any other path is treated as a built-in asset.
		if (modSkin != null || path.ToLower().Contains(".png"))
		{
			texture = new Texture2D(2, 2);
			// The "LoadGentelmanTexture" prefix lets UnloadCachedTextures tell a file texture,
			// which it destroys, from a Resources asset, which it unloads.
			texture.name = "LoadGentelmanTexture_" + Path.GetFileName(file);
			// For a missing or undecodable file the error is only logged; the texture is still
			// returned and, unless temporary, cached.
			if (!File.Exists(file) || !texture.LoadImage(File.ReadAllBytes(file)))
			{
				Debug.LogError("LoadGentelmanTexture can't read " + file);
			}
		}
		else
		{
			texture = Resources.Load<Texture2D>(BuiltInSpritesheetsPath + path);
		}

		if (!isTempWorkshopGentelman)
		{
			// The key is the path argument, not the resolved file, so later calls with the same
			// spritesheet ID hit the cache.
			CachedTextures[path] = texture;
		}
		return texture;
	}

	public static Texture2D GetGentelmenAtlasTexturesInMenuBackup(int index)
	{
		return index < AllGentelmenAtlasTexturesInMenuBackup.Count ? AllGentelmenAtlasTexturesInMenuBackup[index] : null;
	}

	public static void UnloadCachedTextures(Texture2D texture)
	{
		// Iterates over a copy of the keys because removing entries while enumerating the
		// dictionary would throw; every key that maps to this texture is removed.
		foreach (string path in new List<string>(CachedTextures.Keys))
		{
			if (CachedTextures[path] == texture)
			{
				CachedTextures.Remove(path);
			}
		}
		if (texture.name.Contains("LoadGentelmanTexture"))
		{
			UnityEngine.Object.Destroy(texture);
		}
		else
		{
			Resources.UnloadAsset(texture);
		}
	}
}
