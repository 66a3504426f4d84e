/*
 * Finds mod folders on disk, reads each `.osm` JSON file into a `WorkshopMod` record and keeps the
 * loaded records in owned-mod lists that other code can query by type, source and state.
 * `ReloadMods` is the entry point. It records the requested filter, resets the shared character,
 * voice and animation managers after the first start, clears the lists, scans the custom and DLC
 * folders through `LoadItem`, and then lets `VerifyMods` settle mods left incomplete. For
 * character mods, `LoadItem` registers skin and voice assets and a new character row in
 * `GentelmenListManager`, built on a base row chosen by the mod file. The static copy helpers at
 * the end copy voice-over folders as coroutines and report progress through static fields. The
 * component holds itself in a static singleton set in `Awake`, and the static helpers do nothing
 * or return false when no instance exists.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
using I2.Loc;
using Google2u;

/// <summary>
/// A scene component whose static fields, including the singleton, the copy counters and the scene
/// hand-off strings, are shared by every instance; the lists and flags below belong to the one
/// instance that `Awake` last stored.
/// </summary>
public class WorkshopController : MonoBehaviour
{
    /// <summary>
    /// Assigned unconditionally in `Awake`, so a later awakened instance replaces an earlier one;
    /// read through `Instance` and `InstanceAndEnabled`.
    /// </summary>
    static private WorkshopController _Instance = null;

    /// <summary>
    /// `MAX_COUNT` is not a real type: the owned-mod queries treat it as "any type" and
    /// `CurrentModType` uses it as "none chosen".
    /// </summary>
    [System.Serializable]
    public enum EModType
    {
        /// <summary>
        /// The value a new record starts with in `LoadItem` before the file's own type is copied
        /// in; `GetTypeNameString` maps it, like every value except `CHARACTER_SKIN`, to the last
        /// name in `AvailableModTypeNames`.
        /// </summary>
        OTHER = 0,
        CHARACTER_SKIN,
        MAX_COUNT,
    }

    /// <summary>
    /// Where a mod was found; `MAX_COUNT` means "every source" both in the query filters and in
    /// `VisibleModsBySource`, where it makes `ReloadMods` scan both the custom and the DLC folders.
    /// </summary>
    [System.Serializable]
    public enum EModSource
    {
        CUSTOM = 0,
        STEAM,
        DLC,
        MAX_COUNT,
    }

    /// <summary>
    /// Set by `LoadItem` from what could be resolved. The show and play checks accept only `ACTIVE`
    /// mods, and `VerifyMods` can promote an `INCOMPLETE` mod to `ACTIVE` once its assets are
    /// found.
    /// </summary>
    [System.Serializable]
    public enum EModState
    {
        ACTIVE = 0,
        INCOMPLETE,
        CORRUPTED,
        UNSUPPORTED,
        MAX_COUNT,
    }     

    /// <summary>
    /// Builds the list of type names and, per type name, the list of tag strings describing one
    /// mod.
    /// </summary>
    public class TypesAndTags
    {
        public List<string> Types = new List<string>();
        public Dictionary<string, List<string>> Tags = new Dictionary<string, List<string>>();

        /// <summary>
        /// Both collections are cleared first, so calling this again on the same object replaces
        /// the previous result instead of adding to it, and a null mod leaves both empty.
        /// </summary>
        public void GatherFromMod(WorkshopController.WorkshopMod modData)
        {
            Types.Clear();
            Tags.Clear();

            if (modData == null)
            {
                return;
            }

            // The same list object is stored in `Tags`, so any later change to the stored list
            // also changes what this call produced.
            List<string> new_tags = new List<string>();

            switch (modData._Type)
            {
                // Worked case: a character mod with a spritesheet and a voice id that are not
                // built in gives Types `["Character"]` and Tags `{"Character": ["Biography",
                // "Skin", "Voice Over"]}`; with built-in or empty skin and voice, only "Biography"
                // remains.
                case EModType.CHARACTER_SKIN:
                    {
                        string type_name_string = GetTypeNameString(modData._Type);
                        Types.Add(type_name_string);

                        new_tags.Add("Biography");

                        // `IsExternalSkin` is false for an empty id or for a case-insensitive
                        // match with a built-in spritesheet, so "Skin" marks only mod-supplied
                        // skins.
                        if (IsExternalSkin(modData._CharacterData._Spritesheet))
                        {
                            new_tags.Add("Skin");
                        }

                        if (IsExternalVoice(modData._CharacterData._VO_ID))
                        {
                            new_tags.Add("Voice Over");
                        }

                        Tags.Add(type_name_string, new_tags);
                    }
                    break;
                // `Types` was cleared above, so `Types[0]` is the name just added; for `OTHER`
                // this is "Other" mapped to an empty tag list.
                default:
                    {
                        Types.Add(GetTypeNameString(modData._Type));
                        Tags.Add(Types[0], new_tags);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The character part of the mod file. `_ModedCharacterNameID` names the built-in character row
    /// the mod is based on; `LoadItem` looks it up and copies offsets, animation, gender and
    /// vulnerabilities from it.
    /// </summary>
    [System.Serializable]
    public class CharacterData
    {
        public string _ModedCharacterNameID = string.Empty;
        public string _Name = string.Empty;
        public string _Bio = string.Empty;

        /// <summary>
        /// Each of these two holds either a built-in id or a reference to the mod's own asset. For
        /// skins that is a file in the `character_skin` folder, with `.png` added when the text has
        /// none. `LoadItem` rewrites both to the mod ID once it registers the mod's own asset.
        /// </summary>
        public string _Spritesheet = string.Empty;
        public string _VO_ID = string.Empty;

        /// <summary>
        /// Copies each field into an existing object; strings are immutable, so sharing them is
        /// enough. A null destination is ignored silently.
        /// </summary>
        public void CopyTo(WorkshopController.CharacterData dest)
        {
            if (dest != null)
            {
                dest._ModedCharacterNameID = _ModedCharacterNameID;
                dest._Name = _Name;
                dest._Bio = _Bio;

                dest._Spritesheet = _Spritesheet;
                dest._VO_ID = _VO_ID;
            }
        }
    }

    [System.Serializable]
    public class WorkshopMod
    {
        /// <summary>
        /// Data that exists only while the game runs, filled in by `LoadItem`. It is never read
        /// from or written to the mod file because the field holding it is marked `NonSerialized`.
        /// </summary>
        [System.Serializable]
        public class InternalData
        {
            public Sprite ThumbnailSprite = null;
            /// <summary>
            /// The key produced by `GetModID`; it is used by `GetOwnedMod`, by the `HiddenMods`
            /// list and as the character-row key in `GentelmenListManager`.
            /// </summary>
            public string ID = string.Empty;
            public string ModDirectoryPath = string.Empty;
            public string PreviewImagePath = string.Empty;

            public WorkshopController.EModSource Source;
            public WorkshopController.EModState State;

            public string SteamID = string.Empty;

            /// <summary>
            /// No null check: the destination must exist, which `WorkshopMod.CopyTo` ensures by
            /// allocating one first. The sprite is assigned by reference, so both records share one
            /// thumbnail.
            /// </summary>
            public void CopyTo(WorkshopController.WorkshopMod.InternalData dest)
            {
                dest.ID = ID;
                dest.ThumbnailSprite = ThumbnailSprite;
                dest.ModDirectoryPath = ModDirectoryPath;
                dest.PreviewImagePath = PreviewImagePath;

                dest.Source = Source;
                dest.State = State;

                dest.SteamID = SteamID;
            }
        }

        /// <summary>
        /// Excluded from `JsonUtility`, so source, state, paths and ID always come from the loading
        /// code and never from the mod file.
        /// </summary>
        [System.NonSerialized]
        public InternalData _InternalData = new InternalData();

        [System.Serializable]
        public enum EVisibility
        {
            Public = 0,
            FriendsOnly = 1,
            Private = 2
        }

        /// <summary>
        /// Carried through `CopyTo` with the other file fields; zero until something assigns an id.
        /// </summary>
        public ulong _PublishedFileID = 0;

        public WorkshopController.EModType _Type = EModType.OTHER;

        /// <summary>
        /// `LoadItem` first fills this with the `.osm` file name and then replaces it with the
        /// value from the file. The same value names the content subfolder and is the first part of
        /// the mod ID.
        /// </summary>
        public string _NameID = string.Empty;
        /// <summary>
        /// Random 16-character text from `GenerateSecretKey`; joined to `_NameID` in `GetModID`, so
        /// two mods with the same name still get different IDs.
        /// </summary>
        public string _SecretKey = string.Empty;

        /// <summary>
        /// Stored as text and parsed with the invariant culture in `LoadItem`, where it is compared
        /// as a number with `WorkshopVerFloat`.
        /// </summary>
        public string _WorkshopVer = "0.01";

        public WorkshopController.CharacterData _CharacterData = new CharacterData();

        /// <summary>
        /// `LoadItem` clears both flags for Steam and DLC mods; custom mods keep whatever values
        /// their file holds.
        /// </summary>
        public bool _IsDirty = false;
        public bool _IsSubmitDirty = false;

        public string _Title = string.Empty;
        public string _Description = string.Empty;
        public string _LastUpdateChanges = string.Empty;
        public EVisibility _Visibility = EVisibility.Public;

        /// <summary>
        /// Returns the localized label for a visibility value; any value outside the three named
        /// ones falls back to the Public label.
        /// </summary>
        public static string GetVisibilityNameString(WorkshopController.WorkshopMod.EVisibility visibility)
        {
            switch (visibility)
            {
                case EVisibility.Public:
                    {
                        return I2.Loc.ScriptLocalization.Get("SteamWorkshop/SUBMIT_PANEL_VISIBLITIY_PUBLIC");
                    }
                case EVisibility.FriendsOnly:
                    {
                        return I2.Loc.ScriptLocalization.Get("SteamWorkshop/SUBMIT_PANEL_VISIBLITIY_FRIENDS_ONLY");
                    }
                case EVisibility.Private:
                    {
                        return I2.Loc.ScriptLocalization.Get("SteamWorkshop/SUBMIT_PANEL_VISIBLITIY_PRIVATE");
                    }
            }

            return I2.Loc.ScriptLocalization.Get("SteamWorkshop/SUBMIT_PANEL_VISIBLITIY_PUBLIC");
        }
  
        /// <summary>
        /// With `OnlyFileData` true, the destination's runtime data is left alone. `LoadItem`
        /// relies on this so parsing a file cannot overwrite source, state or paths. Character data
        /// is copied field by field into the destination's own object, created if missing, and a
        /// null source makes the destination null too.
        /// </summary>
        public void CopyTo(WorkshopController.WorkshopMod dest, bool OnlyFileData = false)
        {
            if (dest != null)
            {
                if (!OnlyFileData)
                {
                    if (_InternalData == null)
                    {
                        dest._InternalData = null;
                    }
                    else
                    {
                        if (dest._InternalData == null)
                        {
                            dest._InternalData = new InternalData();
                        }

                        _InternalData.CopyTo(dest._InternalData);
                    }
                }

                dest._NameID = _NameID;
                dest._SecretKey = _SecretKey;

                dest._PublishedFileID = _PublishedFileID;

                dest._WorkshopVer = _WorkshopVer;

                dest._IsDirty = _IsDirty;
                dest._IsSubmitDirty = _IsSubmitDirty;

                dest._Type = _Type; 

                if(_CharacterData == null)
                {
                    dest._CharacterData = null;
                }
                else
                {
                    if (dest._CharacterData == null)
                    {
                        dest._CharacterData = new CharacterData();
                    }

                    _CharacterData.CopyTo(dest._CharacterData);
                }

                dest._Title = _Title;
                dest._Description = _Description;
                dest._LastUpdateChanges = _LastUpdateChanges;
                dest._Visibility = _Visibility;
            }
        }
    }

    /// <summary>
    /// One entry per game version listing what changed and which mod types it adds; edited in the
    /// inspector, where `TextArea(3, 12)` gives the text box 3 to 12 lines.
    /// </summary>
    [System.Serializable]
    public class WorkshopVerDesc
    {
        public string ForWorkshopVer = string.Empty;

        [TextArea(3, 12)]
        public string DiffDesc;

        public List<string> NewModTypes = new List<string>();
    }

    /// <summary>
    /// May return a disabled component; use `InstanceAndEnabled` where a disabled controller must
    /// count as absent.
    /// </summary>
    public static WorkshopController Instance
    {
        get
        {
            return _Instance;
        }
    }

    /// <summary>
    /// Unity's bool conversion is false for both null and destroyed objects, so this returns null
    /// when the stored instance exists but is disabled, and otherwise returns the field as is.
    /// </summary>
    public static WorkshopController InstanceAndEnabled
    {
        get
        {
            if(_Instance && !_Instance.enabled)
            {
                return null;
            }

            return _Instance;
        }
    }

    static private string CurrentWorkshopVer = "0.01";

    /// <summary>
    /// The game's mod-format version as text; `Awake` turns it into `WorkshopVerFloat`.
    /// </summary>
    [Header("Workshop Game Version")]
    public string WorkshopVer = "0.01";

    /// <summary>
    /// At least 0.01. A mod whose version parses higher is marked `UNSUPPORTED`. Versions are
    /// compared as decimal numbers: "0.05" &lt; "0.1", "0.10" equals "0.1", and "0.9" counts as
    /// newer than "0.10".
    /// </summary>
    [HideInInspector]
    public float WorkshopVerFloat = 0.01f;

    /// <summary>
    /// Inspector-filled change notes, one per version string.
    /// </summary>
    public List<WorkshopVerDesc> WorkshopVerDiffDesc = new List<WorkshopVerDesc>();

    //-------------------------------------------------------

    public static string PreviousSceneNameID = string.Empty;

    public static string LoadModWithID = string.Empty;
    
    //-------------------------------------------------------

    public static string[] AvailableModTypeNames = new string[] { "Character", "Other" };

    /// <summary>
    /// The result depends on the order of `AvailableModTypeNames`: `CHARACTER_SKIN` takes the first
    /// entry and every other type takes the last. Reordering or extending the array changes both
    /// mappings.
    /// </summary>
    static public string GetTypeNameString(EModType type)
    {
        switch (type)
        {
            case EModType.CHARACTER_SKIN:
                return AvailableModTypeNames[0];
            default:
                return AvailableModTypeNames[AvailableModTypeNames.Length - 1];
        }
    }

    //-------------------------------------------------------

    public bool RegenerateAtlas = false;

    public bool RegenerateGentelmanAtlasOnlyOnMobile = true;
    public bool VoiceRecorderEnabled = false;

    /// <summary>
    /// Written by `ReloadMods`, compared by `ReloadModsIfNeeded` to skip identical reloads, and
    /// reused by `ReloadModsWithOldSettings`.
    /// </summary>
    [HideInInspector]
    public bool LastReloadModsWasOnlyForCurrentGame = false;

    [HideInInspector]
    public EModType CurrentModType = EModType.MAX_COUNT;

    /// <summary>
    /// Every record passed to `AddToOwnedMod` since the last `ReloadMods` cleared it.
    /// `AllOwnedCharacterMods` holds the `CHARACTER_SKIN` subset; the two are always cleared
    /// together so they stay consistent.
    /// </summary>
    List<WorkshopMod> AllOwnedMods = new List<WorkshopMod>();

    public List<WorkshopMod> AllOwnedCharacterMods = new List<WorkshopMod>();

    /// <summary>
    /// False until `Start` finishes. While it is false and the component is enabled, `ReloadMods`
    /// and `ReloadVO` skip tearing down the shared managers, because nothing was loaded into them
    /// yet.
    /// </summary>
    public bool WasFirstStart = false;

    private bool WasOverlayShown = false;

    private float TimeToRedirectToLegalAgreementWebsite = -1f;

    private static string FirstCurrentDir = "-null_directory-";

    //-------------------------------------------------------
    [HideInInspector]
    public EModSource VisibleModsBySource = EModSource.MAX_COUNT;
    /// <summary>
    /// `VisibleModsBySource` is the source filter for the next reload; this field keeps the filter
    /// used by the last one, so `ReloadModsIfNeeded` can tell whether anything changed.
    /// </summary>
    [HideInInspector]
    public EModSource OnLastReloadVisibleModsBySource = EModSource.MAX_COUNT;

    /// <summary>
    /// Returns false and adds nothing when there is no controller or the mod is null. There is no
    /// duplicate check, so adding the same record twice lists it twice. Only `CHARACTER_SKIN` mods
    /// also go into the character list.
    /// </summary>
    static public bool AddToOwnedMod(WorkshopMod mod)
    {
        if(!Instance)
        {
            return false;
        }

        if(mod == null)
        {
            return false;
        }

        Instance.AllOwnedMods.Add(mod);

        switch(mod._Type)
        {
            case EModType.CHARACTER_SKIN:
                {
                    Instance.AllOwnedCharacterMods.Add(mod);
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Empty when the mod is null or either `_NameID` or `_SecretKey` is empty. Otherwise name and
    /// key are joined by "_", and Steam mods add "_steam_" plus their item id. For example,
    /// "Knight", "k3y" and Steam id "42" give "Knight_k3y_steam_42". `_InternalData` must not be
    /// null.
    /// </summary>
    static public string GetModID(WorkshopMod modData)
    {
        string id = string.Empty;

        if (modData != null)
        {
            if (modData._NameID.Length > 0
                && modData._SecretKey.Length > 0)
            {
                id = modData._NameID + "_" 
                    + modData._SecretKey 
                    + (modData._InternalData.Source != EModSource.STEAM ? string.Empty : "_steam_" + modData._InternalData.SteamID);
            }
        }

        return id;
    }

    /// <summary>
    /// Linear scan with an exact, case-sensitive ID comparison; returns the first match or null.
    /// </summary>
    public WorkshopMod GetOwnedMod(string modID)
    {
        foreach (WorkshopMod modData in AllOwnedMods)
        {
            if (modData._InternalData.ID == modID)
            {
                return modData;
            }
        }

        return null;
    }

    /// <summary>
    /// Each argument left at `MAX_COUNT` places no limit on that property, and the three tests must
    /// all pass. For example, `(CHARACTER_SKIN, MAX_COUNT, ACTIVE)` returns active character mods
    /// from any source, in load order, as a new list the caller may change.
    /// </summary>
    public List<WorkshopMod> GetOwnedMods(EModType type = EModType.MAX_COUNT, EModSource source = EModSource.MAX_COUNT, EModState state = EModState.MAX_COUNT)
    {
        List<WorkshopMod> out_mods = new List<WorkshopMod>();

        foreach (WorkshopMod modData in AllOwnedMods)
        {
            if (type == EModType.MAX_COUNT
                || type == modData._Type)
            {
                if (source == EModSource.MAX_COUNT
                    || source == modData._InternalData.Source)
                {
                    if (state == EModState.MAX_COUNT
                        || state == modData._InternalData.State)
                    {
                        out_mods.Add(modData);
                    }
                }
            }
        }

        return out_mods;
    }

    /// <summary>
    /// Applies the same three tests as `GetOwnedMods` and only counts matches, avoiding a list
    /// allocation; the two must be changed together to stay in agreement.
    /// </summary>
    public int GetOwnedModsCount(EModType type = EModType.MAX_COUNT, EModSource source = EModSource.MAX_COUNT, EModState state = EModState.MAX_COUNT)
    {
        int count = 0;

        foreach (WorkshopMod modData in AllOwnedMods)
        {
            if (type == EModType.MAX_COUNT
                || type == modData._Type)
            {
                if (source == EModSource.MAX_COUNT
                    || source == modData._InternalData.Source)
                {
                    if (state == EModState.MAX_COUNT
                        || state == modData._InternalData.State)
                    {
                        ++count;
                    }
                }
            }
        }

        return count;
    }

    /// <summary>
    /// Picks 16 characters from a 36-symbol alphabet. `Random.Range` with integer bounds excludes
    /// the upper bound, so indices run 0 to 35. No check is made against keys already in use.
    /// </summary>
    static public string GenerateSecretKey()
    {
        string output = string.Empty;

        string total = "abcdefghijklmnopqrstuvwxyz0123456789";
        for (int i = 0; i < 16; i++)
        {
            output = output + total[UnityEngine.Random.Range(0, total.Length)];
        }

        return output;
    }

    /// <summary>
    /// True only for a non-empty id that matches no built-in spritesheet, compared
    /// case-insensitively. Any exception while reading the built-in list is swallowed and gives
    /// false, the same answer as "built in".
    /// </summary>
    static public bool IsExternalSkin(string skin_id_or_path)
    {
        if (skin_id_or_path.Length > 0)
        {
            try
            {
                List<GentelmenListRow> in_gentelman_list = GentelmenListManager.GetGentelmanList(true, false);

                foreach (GentelmenListRow gentelman_row in in_gentelman_list)
                {
                    if (gentelman_row._Spritesheet.ToLower()
                        == skin_id_or_path.ToLower())
                    {
                        return false;
                    }
                }

                return true;
            }
            catch
            {
            }
        }

        return false;
    }

    /// <summary>
    /// Same rule as `IsExternalSkin` for voice ids: empty, built in, or an exception thrown by the
    /// check all give false.
    /// </summary>
    static public bool IsExternalVoice(string voice_over_id)
    {
        if (voice_over_id.Length > 0)
        {
            try
            {
                if (GentelmenListManager.CheckVOIsBuiltIn(voice_over_id))
                {
                    return false;
                }

                return true;
            }
            catch
            {
            }
        }

        return false;
    }

    /// <summary>
    /// A mod can be offered when it has an ID, is `ACTIVE`, is not in the player's `HiddenMods`,
    /// and has a registered character row. Unlike `IsGentelmanModPlayable`, this check ignores the
    /// locked and hidden flags.
    /// </summary>
    public bool CanShowGentelmanModInGameWheeler(WorkshopMod mod)
    {
        if(mod == null)
        {
            return false;
        }

        if(mod._InternalData.ID.Length <= 0)
        {
            return false;
        }

        if (mod._InternalData.State != EModState.ACTIVE)
        {
            return false;
        }

        if (GameState.Instance.Data.HiddenMods.Contains(mod._InternalData.ID))
        {
            return false;
        }

        GentelmenListRow gentelman_desc = GentelmenListManager.GetGentelmanDesc(mod._InternalData.ID, false);
        if (gentelman_desc == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Adds one test to `CanShowGentelmanModInGameWheeler`: a row marked locked or hidden is
    /// playable only once its base character (`_ModedCharacterNameID`, not the mod ID) is unlocked.
    /// DLC mods are registered with both flags "FALSE" in `LoadItem`, so they pass.
    /// </summary>
    public bool IsGentelmanModPlayable(WorkshopMod mod)
    {
        if (mod == null)
        {
            return false;
        }

        if (mod._InternalData.ID.Length <= 0)
        {
            return false;
        }

        if (mod._InternalData.State != EModState.ACTIVE)
        {
            return false;
        }

        if (GameState.Instance.Data.HiddenMods.Contains(mod._InternalData.ID))
        {
            return false;
        }

        GentelmenListRow gentelman_desc = GentelmenListManager.GetGentelmanDesc(mod._InternalData.ID, false);
        if (gentelman_desc == null || ((gentelman_desc._Locked || gentelman_desc._Hidden) && !GameState.Instance.IsGentelmanUnlocked(mod._CharacterData._ModedCharacterNameID)))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Parsing with the invariant culture keeps "0.05" valid on systems that use a decimal comma; a
    /// value that does not parse throws here. `Max` keeps the result at 0.01 or above.
    /// </summary>
    private void Awake()
    {
        _Instance = this;

        WorkshopVerFloat = Mathf.Max(0.01f, float.Parse(WorkshopVer, System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// On the first start every source is loaded. `WasFirstStart` is set only afterwards, so this
    /// first reload does not reset the shared managers unless the component is disabled.
    /// </summary>
    private void Start()
    {
        if (WasFirstStart == false)
        {
            VisibleModsBySource = EModSource.MAX_COUNT;

            ReloadMods();
        }

        WasFirstStart = true;
    }

    /// <summary>
    /// The new filter is stored before the comparison because `ReloadMods` reads it from the field.
    /// For example, if the last reload used `CUSTOM`/false, a call with `CUSTOM`/false does
    /// nothing, while `DLC`/false or `CUSTOM`/true reloads.
    /// </summary>
    public void ReloadModsIfNeeded(EModSource newVisibility, bool loadModsOnlyForCurrentGame = false)
    {
        VisibleModsBySource = newVisibility;

        if(GameSettings.Instance.ShowOtherLogs) { Debug.Log("ReloadModsIfNeeded() newVisibility: " + (newVisibility) + ", loadModsOnlyForCurrentGame: " + (loadModsOnlyForCurrentGame)); }

        if (OnLastReloadVisibleModsBySource != VisibleModsBySource 
            || LastReloadModsWasOnlyForCurrentGame != loadModsOnlyForCurrentGame)
        {
            ReloadMods(loadModsOnlyForCurrentGame);
        }
    }

    /// <summary>
    /// Forces a reload with the current `VisibleModsBySource` and the last current-game flag, even
    /// when nothing changed.
    /// </summary>
    public void ReloadModsWithOldSettings()
    {
        ReloadMods(LastReloadModsWasOnlyForCurrentGame);
    }

    /// <summary>
    /// Runs only after the first start or while disabled. `DestroyImmediate` removes the old
    /// `VOManager` object at once, whereas `Destroy` would keep it until the end of the frame, so
    /// the following `VOManager.Instance` access does not reach the destroyed one.
    /// </summary>
    public void ReloadVO()
    {
        if(WasFirstStart == true || enabled == false)
        {
            if (VOManager.IsInstance())
            {
                VOManager.Instance.Reset();

                if (GameSettings.Instance.ShowOtherLogs) { Debug.Log("Destroy(VOManager)"); }

                DestroyImmediate(VOManager.Instance.gameObject);
            }

            VOManager.Instance.Touch();
        }
    }

    /// <summary>
    /// The order matters. Settings are recorded first so later comparisons see them. Shared
    /// managers are reset before the lists are cleared and refilled. `VerifyMods` runs only after
    /// every source is loaded because it searches assets registered by any mod. Unused assets are
    /// then unloaded so textures from the previous load can be freed.
    /// </summary>
    public void ReloadMods(bool loadModsOnlyForCurrentGame = false)
    {
        Debug.Log("ReloadMods() VisibleModsBySource: " + VisibleModsBySource + ", loadModsOnlyForCurrentGame: " + loadModsOnlyForCurrentGame);

        OnLastReloadVisibleModsBySource = VisibleModsBySource;
        LastReloadModsWasOnlyForCurrentGame = loadModsOnlyForCurrentGame;

        // On the very first reload of an enabled controller the shared managers are still empty,
        // so resetting them is skipped.
        if (WasFirstStart == true || enabled == false)
        {
            GentelmenListManager.Reset();

            ReloadVO();

            if (OSAnimationManager.IsInstance())
            {
                OSAnimationManager.Instance.Reset();
            }
        }

        VOManager.Instance.Touch();
        
        AllOwnedMods.Clear();
        AllOwnedCharacterMods.Clear();
        
        // `CUSTOM` or `MAX_COUNT` scans the custom folder and `DLC` or `MAX_COUNT` scans the DLC
        // folder, so a `STEAM` filter loads neither here. A disabled controller still clears the
        // lists and ends up with no mods.
        if (VisibleModsBySource == EModSource.CUSTOM 
            || VisibleModsBySource == EModSource.MAX_COUNT)
        {
            if (enabled)
            {
                LoadCustomWorkshop(loadModsOnlyForCurrentGame);
            }
        }    

        if(VisibleModsBySource == EModSource.DLC
            || VisibleModsBySource == EModSource.MAX_COUNT)
        {
            if(enabled)
            {
                LoadDLCWorkshopContent(loadModsOnlyForCurrentGame);
            }
        }  

        // Must follow both loaders: a mod left `INCOMPLETE` can only be repaired with assets
        // registered by mods loaded after it.
        VerifyMods();

        GameState.Instance.SetVisible();        
    
        if (GameSettings.Instance.ShowUnloadAssetsLogs)
        {
            Debug.Log("WorkshopController.ReloadMods() | UnloadUnusedAssets && GC.Collect");
        }

        // Textures created with `new Texture2D` for thumbnails are engine objects; the garbage
        // collector alone does not free them, and `UnloadUnusedAssets` releases those no longer
        // referenced.
        Resources.UnloadUnusedAssets();
        GC.Collect();

        if (WorkshopEditorController.Instance)
        {
            WorkshopEditorController.Instance.RefreshGraphics();
        }
    }

    public string GetDLCContentLocalization()
    {
        return string.Empty;
    }

    /// <summary>
    /// Returns the custom-content root. On Android it is taken from `persistentDataPath`; on Linux
    /// it sits under local application data; on every other platform, iPhone included, it sits
    /// under My Documents. The relative part differs only for iPhone. An empty `persistentDataPath`
    /// on Android logs an error and returns an empty string.
    /// </summary>
    public string GetCustomContentLocalization()
    {
        string additional_path = Application.platform != RuntimePlatform.IPhonePlayer ? "OhSirTheHollywoodRoast/CustomContent" : "Documents/CustomContent";

        if (Application.platform == RuntimePlatform.Android)
        {
            string content_location = Application.persistentDataPath;

            if (GameSettings.Instance.ShowOtherLogs) { Debug.Log("Before GetCustomContentLocalization path = " + content_location); }

            if(content_location == string.Empty)
            {
                Debug.LogError("GetCustomContentLocalization return NO_PATH !");
                return string.Empty;
            }

            content_location = content_location.Replace("\\", "/");

            if (GameSettings.Instance.ShowOtherLogs) { Debug.Log("After GetCustomContentLocalization path = " + content_location); }

            // Backslashes were turned into "/" first, so the last separator is always found this
            // way. For example, "/storage/app/files" becomes "/storage/app" before the relative
            // part is added.
            int lastSeparator = content_location.LastIndexOf('/');

            if (lastSeparator >= 0)
            {
                content_location = content_location.Substring(0, content_location.LastIndexOf('/'));
            }

            if (GameSettings.Instance.ShowOtherLogs) { Debug.Log("Final GetCustomContentLocalization path = " + System.IO.Path.Combine(content_location, additional_path)); }

            return System.IO.Path.Combine(content_location, additional_path);
        }
        else if (Application.platform == RuntimePlatform.LinuxPlayer)
        {
            return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), additional_path);
        }

        return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), additional_path);
    }

    public bool SetCurrentDirToSteamLocalization(string subDir = "")
    {
        return true;
    }

    public bool ResetCurrentDir()
    {
        return true;
    }

    /// <summary>
    /// Scans only the immediate subfolders of the content location and passes each file with a
    /// `.osm` extension (any case) to `LoadItem` as a DLC mod; deeper folders are not searched. An
    /// exception while listing folders stops the rest of the scan, but `ResetCurrentDir` still
    /// runs.
    /// </summary>
    private void LoadDLCWorkshopContent(bool loadModsOnlyForCurrentGame)
    {
        Debug.Log("LoadDLCWorkshopContent()");

        string content_location = GetDLCContentLocalization();

        if (SetCurrentDirToSteamLocalization("DLC") == false)
        {
            return;
        }

        if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Reading dlc content: " + (content_location)); }

        try
        {
            if (Directory.Exists(content_location))
            {
                DirectoryInfo new_folder_info = new DirectoryInfo(content_location);

                if (new_folder_info != null)
                {
                    foreach (DirectoryInfo new_mod_content_folder_info in new_folder_info.GetDirectories())
                    {
                        if (new_mod_content_folder_info != null)
                        {
                            if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("DLC CustomMod: " + (new_mod_content_folder_info.Name)); }

                            foreach (FileInfo one_file_info in new_mod_content_folder_info.GetFiles())
                            {
                                if (one_file_info != null)
                                {
                                    if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Element: " + (one_file_info.Name)); }

                                    if (one_file_info.Extension.ToLower() == ".osm")
                                    {
                                        LoadItem(one_file_info.Name, new_mod_content_folder_info.FullName, EModSource.DLC, string.Empty, loadModsOnlyForCurrentGame);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }

        ResetCurrentDir();

        if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log(""); }
    }

    /// <summary>
    /// Same scan as the DLC loader with `CUSTOM` as the source. A missing root folder is logged and
    /// then created, so the next reload finds an empty folder instead of logging again.
    /// </summary>
    private void LoadCustomWorkshop(bool loadModsOnlyForCurrentGame)
    {
        Debug.Log("LoadCustomWorkshop()");

        string customContentDir = GetCustomContentLocalization();

        if (SetCurrentDirToSteamLocalization() == false)
        {
            return;
        }

        if(GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Reading custom content: " + (customContentDir)); }

        try
        {
            if (Directory.Exists(customContentDir))
            {
                DirectoryInfo new_folder_info = new DirectoryInfo(customContentDir);

                if (new_folder_info != null)
                {
                    foreach (DirectoryInfo new_mod_content_folder_info in new_folder_info.GetDirectories())
                    {
                        if (new_mod_content_folder_info != null)
                        {
                            if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("CustomMod: " + (new_mod_content_folder_info.Name)); }

                            foreach (FileInfo one_file_info in new_mod_content_folder_info.GetFiles())
                            {
                                if (one_file_info != null)
                                {
                                    if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Element: " + (one_file_info.Name)); }

                                    if (one_file_info.Extension.ToLower() == ".osm")
                                    {
                                        LoadItem(one_file_info.Name, new_mod_content_folder_info.FullName, EModSource.CUSTOM, string.Empty, loadModsOnlyForCurrentGame);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("customContentDir not exist!: " + customContentDir);

                Directory.CreateDirectory(customContentDir);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }

        ResetCurrentDir();

        if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log(""); }
    }

    /// <summary>
    /// Builds one mod record from a `.osm` file. Argument and path checks, the current-game filter
    /// and any uncaught exception return null, and those mods are never registered. Otherwise the
    /// record is returned, possibly `CORRUPTED`, `INCOMPLETE` or `UNSUPPORTED`. Steps: create the
    /// runtime record, load the thumbnail, parse the JSON, copy file fields, rebuild the ID, check
    /// the version, resolve voice and skin, register a character row, settle the state, then add to
    /// the owned lists.
    /// </summary>
    public WorkshopMod LoadItem(string ModFileName, string ModPath, EModSource modSource = EModSource.CUSTOM, string steamItemID = "", bool loadModsOnlyForCurrentGame = false)
    {
        if (ModFileName.Length <= 0)
        {
            Debug.LogError("ModFileName.Length <= 0");
            return null;
        }

        if (ModPath.Length <= 0)
        {
            Debug.LogError("ModPath.Length <= 0");
            return null;
        }

        if (Directory.Exists(ModPath) == false)
        {
            Debug.LogError("Mod Directory doens't exist! " + ModPath);
            return null;
        }

        string fullFilePath = System.IO.Path.Combine(ModPath, ModFileName);

        if (File.Exists(fullFilePath) == false)
        {
            Debug.LogError("Mod File doens't exist! " + fullFilePath);
            return null;
        }

        DirectoryInfo new_mod_content_folder_info = new DirectoryInfo(ModPath);
        if (new_mod_content_folder_info == null)
        {
            Debug.LogError("ModDirInfo == null!");
            return null;
        }

        try
        {
            if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Load OhSirMod: " + (ModFileName)); }

            // The file name and a fresh key give the record a non-empty ID before parsing, so a
            // file that fails to parse can still be listed, as `CORRUPTED`.
            WorkshopMod modData = new WorkshopMod();

            modData._NameID = ModFileName;
            modData._SecretKey = GenerateSecretKey();
            modData._Type = WorkshopController.EModType.OTHER;

            modData._InternalData.Source = modSource;
            modData._InternalData.State = EModState.ACTIVE;
            modData._InternalData.ModDirectoryPath = ModPath;
            modData._InternalData.PreviewImagePath = string.Empty;
            modData._InternalData.SteamID = steamItemID;
            modData._InternalData.ID = GetModID(modData);




            // Takes the first file in the mod folder whose name contains "_th.png" in any case.
            // `new Texture2D(2, 2)` is only a placeholder that `LoadImage` resizes to the image.
            // The sprite covers the whole texture, with a centred pivot and 50 pixels per unit.
            foreach (FileInfo one_file_info in new_mod_content_folder_info.GetFiles())
            {
                if (one_file_info != null)
                {
                    if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Element: " + (one_file_info.Name)); }

                    //load Thumbnail
                    if (one_file_info.Extension.ToLower() == ".png"
                        && one_file_info.Name.ToLower().Contains("_th.png"))
                    {
                        modData._InternalData.PreviewImagePath = one_file_info.FullName;

                        if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("This is Thumbnail"); }

                        Texture2D td = new Texture2D(2, 2);
                        byte[] fileData = File.ReadAllBytes(one_file_info.FullName);
                        td.LoadImage(fileData);
                        td.name = "thumb_file_LoadImage_" + (one_file_info.Name);
                        td.filterMode = FilterMode.Point;
                        td.wrapMode = TextureWrapMode.Clamp;

                        Vector2 pivot = new Vector2(0.5f, 0.5f);
                        Rect rect = new Rect(Mathf.RoundToInt(0), Mathf.RoundToInt(0), Mathf.RoundToInt(td.width), Mathf.RoundToInt(td.height));
                        Sprite new_sprite = Sprite.Create(td, rect, pivot, 50f, 0, SpriteMeshType.FullRect);
                        modData._InternalData.ThumbnailSprite = new_sprite;

                        break;
                    }
                }
            }

            // `correctLoaded` records that the voice was resolved and `correctLoadedSkin` that the
            // skin was, while `forceCorrupted` marks a broken file or base character. The final
            // state is chosen from these flags after the type switch.
            bool correctLoaded = false;
            bool correctLoadedSkin = false;
            bool forceCorrupted = false;

            WorkshopMod modFileData = null;

            try
            {
                // A parse exception is logged and only marks the record corrupted; loading carries
                // on so the record can still be registered and shown.
                modFileData = JsonUtility.FromJson<WorkshopMod>(File.ReadAllText(fullFilePath));
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
                forceCorrupted = true;
            }

            if (modFileData == null)
            {
                Debug.LogError("modDataFromFile = null");

                forceCorrupted = true;
            }
            else
            {
                if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Reading mod: modFileData._NameID: " + (modFileData._NameID)); }

                // With `OnlyFileData` true the runtime data set above survives. `_CharacterData`
                // is then replaced by the parsed object itself, so the two records share it, and
                // the Steam voice-id rewrite further down also shows up in `modData`.
                modFileData.CopyTo(modData, true);

                modData._NameID = modFileData._NameID;

                modData._SecretKey = modFileData._SecretKey;

                modData._WorkshopVer = modFileData._WorkshopVer;

                modData._Type = modFileData._Type;
                modData._CharacterData = modFileData._CharacterData;

                // Rebuilt from the file's own name and key, so the same file gives the same ID on
                // every reload; the random key from above is replaced. If the file's name or key
                // is empty, the ID becomes empty.
                modData._InternalData.ID = GetModID(modData);

                if (modSource == EModSource.STEAM
                    || modSource == EModSource.DLC)
                {
                    modData._IsDirty = false;
                    modData._IsSubmitDirty = false;
                }

                // When a scene controller exists and only the current game was requested, a mod
                // whose ID matches neither selected character returns null here, before any
                // registration. Its thumbnail is already loaded by then.
                if (loadModsOnlyForCurrentGame
                    && SceneController.Instance != null)
                {
                    if (modData._InternalData.ID != GameSettings.Instance.GetGentelmanOneId(false)
                        && modData._InternalData.ID != GameSettings.Instance.GetGentelmanTwoId(false))
                    {
                        return null;
                    }
                }

                // A version text that does not parse as a number throws; the outer catch then logs
                // the failure and `LoadItem` returns null. For example, a mod at "0.2" with a game
                // at "0.1" becomes `UNSUPPORTED` and skips asset loading.
                float modWorkshopVer = Mathf.Max(0.01f, float.Parse(modFileData._WorkshopVer, System.Globalization.CultureInfo.InvariantCulture) );

                if (WorkshopVerFloat < modWorkshopVer)
                {
                    Debug.LogError("This mod is unsuported - Game Version is too old!");
                    modData._InternalData.State = EModState.UNSUPPORTED;
                }
                else
                {
                    // Mod assets live in a subfolder named after the file's `_NameID`. A missing
                    // folder is only logged; any external skin or voice then cannot be found and
                    // the mod ends `INCOMPLETE`.
                    string contentPath = System.IO.Path.Combine(ModPath, modFileData._NameID);

                    DirectoryInfo contentDir = null;
                    DirectoryInfo[] insideContentDirs = null;

                    if (!Directory.Exists(contentPath))
                    {
                        Debug.LogError("contentPath not exist!: " + contentPath);
                    }
                    else
                    {
                        contentDir = new DirectoryInfo(contentPath);

                        if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Load contentDir: " + (contentDir)); }

                        if (contentDir == null)
                        {
                            Debug.LogError("No contentDir !");
                        }
                        else
                        {
                            insideContentDirs = contentDir.GetDirectories();
                        }
                    }

                    // Only character mods are processed. For any other type nothing is registered
                    // and `correctLoaded` stays false, so the final check marks the mod
                    // `CORRUPTED` unless it is already `UNSUPPORTED`.
                    switch (modFileData._Type)
                    {
                        case EModType.CHARACTER_SKIN:
                            {
                                if (modFileData._CharacterData == null)
                                {
                                    Debug.LogError("modFileData._CharacterData == null !");
                                    forceCorrupted = true;
                                }
                                else
                                {
                                    // A missing or unknown base character marks the mod corrupted.
                                    // The first built-in row is then used as the base so a
                                    // character row can still be built and registered.
                                    if (modFileData._CharacterData._ModedCharacterNameID.Length <= 0)
                                    {
                                        Debug.LogError("modFileData._CharacterData._ModedCharacterNameID is not definied!");
                                        forceCorrupted = true;
                                    }

                                    GentelmenListRow mod_based_gentelman_row = GentelmenListManager.GetGentelmanDesc(modFileData._CharacterData._ModedCharacterNameID, true);
                                    if (mod_based_gentelman_row == null)
                                    {
                                        Debug.LogError("modFileData._CharacterData._ModedCharacterNameID is wrong!");
                                        forceCorrupted = true;
                                    }

                                    if (forceCorrupted)
                                    {
                                        Debug.LogError("Set default GentelmanRow - First from builtin!");
                                        mod_based_gentelman_row = GentelmenList.Instance.Rows[0];
                                    }

                                    // `correctLoaded` becomes true only for a non-empty voice id
                                    // that is built in, already registered, or found in the
                                    // `voice_over` folder. An empty voice id leaves it false, so a
                                    // character mod without a voice id ends `CORRUPTED`.
                                    string new_vo_id = modFileData._CharacterData._VO_ID;
                                    if (modFileData._CharacterData._VO_ID.Length > 0)
                                    {
                                        bool is_builtin = GentelmenListManager.CheckVOIsBuiltIn(modFileData._CharacterData._VO_ID);

                                        if (is_builtin)
                                        {
                                            correctLoaded = true;
                                        }

                                        if (!is_builtin)
                                        {
                                            // Gives a Steam mod's voice id the same "_steam_"
                                            // suffix that `GetModID` adds. For example,
                                            // "Knight_k3y" with item id "42" becomes
                                            // "Knight_k3y_steam_42", which then equals the
                                            // record's ID and allows the folder lookup below.
                                            if (modSource == EModSource.STEAM
                                                && !new_vo_id.Contains("_steam_"))
                                            {
                                                new_vo_id = new_vo_id + "_steam_" + steamItemID;

                                                if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Fix steam mod _VO_ID from " + modFileData._CharacterData._VO_ID + " to " + new_vo_id); }

                                                modFileData._CharacterData._VO_ID = new_vo_id;
                                            }

                                            // A voice already registered by an earlier mod is
                                            // reused without loading anything.
                                            bool is_loaded = GentelmenListManager.AdditionalVOContains(modFileData._CharacterData._VO_ID);
                                            if (is_loaded)
                                            {
                                                correctLoaded = true;

                                                if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("VO Was Loaded."); }
                                            }

                                            if (!is_loaded)
                                            {
                                                // The folder is searched only when the voice id
                                                // equals this mod's own ID. A voice id pointing at
                                                // another mod that is not yet registered skips this
                                                // block, leaves `correctLoaded` false and ends in
                                                // `CORRUPTED` instead of `INCOMPLETE`.
                                                if (new_vo_id == modData._InternalData.ID) //load only if id corrected becose when mod is from steam it's updating inplace
                                                {
                                                    //try to find it in dir

                                                    if (contentDir == null)
                                                    {
                                                        Debug.LogError("No contentDir!");
                                                    }
                                                    else if (insideContentDirs == null)
                                                    {
                                                        Debug.LogError("No insideContentDirs!");
                                                    }
                                                    else
                                                    {
                                                        if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("loading additional VO..."); }

                                                        // The folder name is compared case-insensitively and
                                                        // only the first `voice_over` folder is used. The
                                                        // voice is registered under the mod ID and loaded
                                                        // together with the base character's voice id, which
                                                        // is empty when there is none.
                                                        foreach (DirectoryInfo insideContentDirInfo in insideContentDirs)
                                                        {
                                                            if (insideContentDirInfo != null
                                                                && insideContentDirInfo.Name.ToLower() == "voice_over")
                                                            {
                                                                if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("VO for: " + modData._InternalData.ID); }

                                                                GentelmenListManager.AdditionalVO new_add_vo = new GentelmenListManager.AdditionalVO();
                                                                new_add_vo._VO_ID = modData._InternalData.ID;
                                                                new_add_vo._Path = insideContentDirInfo.FullName;

                                                                GentelmenListManager.AdditionalVOList.Add(new_add_vo);

                                                                string old_id = string.Empty;
                                                                if (modFileData._CharacterData._ModedCharacterNameID.Length > 0)
                                                                {
                                                                    GentelmenListRow old_row = GentelmenListManager.GetGentelmanDesc(modFileData._CharacterData._ModedCharacterNameID, true);
                                                                    if(old_row != null
                                                                        && old_row._VO_ID.Length > 0)
                                                                    {
                                                                        old_id = old_row._VO_ID;
                                                                    }
                                                                }

                                                                VOManager.Instance.LoadForSelection(new_add_vo._VO_ID, old_id);

                                                                correctLoaded = true;
                                                                
                                                                if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("loading VO loaded successfully."); }

                                                                break;
                                                            }
                                                        }
                                                    }

                                                    // Reached only when the folder search ran: no
                                                    // `voice_over` folder leaves the mod `INCOMPLETE`,
                                                    // which `VerifyMods` may repair later.
                                                    if(!correctLoaded)
                                                    {
                                                        modData._InternalData.State = EModState.INCOMPLETE;
                                                        Debug.LogError("VO doesn't exist! Set EModState.INCOMPLETE");
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Same three-way resolution as the voice. A built-in
                                    // spritesheet or one already registered counts as resolved,
                                    // and in those cases the row keeps the file's spritesheet
                                    // text. Otherwise the image is looked for in the mod's content
                                    // folder.
                                    string new_spritesheet_id = modFileData._CharacterData._Spritesheet;
                                    if (modFileData._CharacterData._Spritesheet.Length > 0)
                                    {
                                        bool is_builtin = GentelmenListManager.CheckSpritesheetIsBuiltIn(modFileData._CharacterData._Spritesheet);

                                        if (is_builtin)
                                        {
                                            correctLoadedSkin = true;

                                            if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Spritesheet Is BuiltIn."); }
                                        }

                                        if (!is_builtin)
                                        {
                                            bool is_loaded = false;

                                            foreach (GentelmenListManager.AdditionalSpritesheet one_loaded_skin in GentelmenListManager.AdditionalSpritesheetList)
                                            {
                                                // Registered spritesheet ids are compared
                                                // case-insensitively, so a file naming "Knight"
                                                // reuses a skin registered as "knight".
                                                if (one_loaded_skin._Spritesheet_ID.ToLower()
                                                    == modFileData._CharacterData._Spritesheet.ToLower())
                                                {
                                                    is_loaded = true;
                                                    correctLoadedSkin = true;
                                                    
                                                    if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Spritesheet Was Loaded."); }
                                                    break;
                                                }
                                            }

                                            if (!is_loaded)
                                            {
                                                if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Loading Skin..."); }

                                                //try to find it in dir
                                                if (contentDir == null)
                                                {
                                                    Debug.LogError("No contentDir!");
                                                }
                                                else if (insideContentDirs == null)
                                                {
                                                    Debug.LogError("No insideContentDirs!");
                                                }
                                                else
                                                {
                                                    // The folder name must be exactly `character_skin`,
                                                    // with case-sensitive comparison, unlike
                                                    // `voice_over` above.
                                                    foreach (DirectoryInfo insideContentDirInfo in insideContentDirs)
                                                    {
                                                        if (insideContentDirInfo != null
                                                            && insideContentDirInfo.Name == "character_skin")
                                                        {
                                                            string file_path = System.IO.Path.Combine(insideContentDirInfo.FullName, modFileData._CharacterData._Spritesheet);
                                                            // ".png" is added when the text contains ".png"
                                                            // nowhere, in any case. For example, "knight"
                                                            // becomes "knight.png" while "knight.PNG" is kept.
                                                            // Only the first `character_skin` folder is tried,
                                                            // whether or not the file exists.
                                                            if (file_path.ToLower().Contains(".png") == false)
                                                            {
                                                                file_path += ".png";
                                                            }

                                                            if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("skin file: " + file_path); }

                                                            if (File.Exists(file_path))
                                                            {
                                                                GentelmenListManager.AdditionalSpritesheet new_skin = new GentelmenListManager.AdditionalSpritesheet();
                                                                // The skin is registered under the mod ID rather
                                                                // than the file's text, and the row built below
                                                                // refers to that ID.
                                                                new_skin._Spritesheet_ID = modData._InternalData.ID;
                                                                new_skin._Path = file_path;

                                                                GentelmenListManager.AdditionalSpritesheetList.Add(new_skin);

                                                                new_spritesheet_id = modData._InternalData.ID;
                                                                correctLoadedSkin = true;

                                                                if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Skin loaded successfully."); }
                                                            }

                                                            break;
                                                        }
                                                    }
                                                    
                                                    // No folder, no `character_skin` folder, or no image
                                                    // file all leave the mod `INCOMPLETE`.
                                                    if (!correctLoadedSkin)
                                                    {
                                                        modData._InternalData.State = EModState.INCOMPLETE;
                                                        Debug.LogError("Skin doesn't exist! Set EModState.INCOMPLETE");
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    //add to GentelmanList
                                    GentelmenListRow new_g_row = new GentelmenListRow(
                                        modData._InternalData.ID,
                                        modFileData._CharacterData._Name,
                                        new_spritesheet_id.Length <= 0 ? mod_based_gentelman_row._Spritesheet : new_spritesheet_id,
                                        mod_based_gentelman_row._SpritesheetOffsetX.ToString(),
                                        mod_based_gentelman_row._SpritesheetOffsetY.ToString(),
                                        new_vo_id.Length <= 0 ? mod_based_gentelman_row._VO_ID : new_vo_id,
                                        mod_based_gentelman_row._AnimationScheme,
                                        mod_based_gentelman_row._PortaitOffsetX.ToString(),
                                        mod_based_gentelman_row._PortaitOffsetY.ToString(),
                                        mod_based_gentelman_row._Male.ToString(),
                                        string.Empty,
                                        mod_based_gentelman_row._VulnerabilityDesc,
                                        mod_based_gentelman_row._VulnerabilityDescShort,
                                        modFileData._CharacterData._Bio,
                                        modSource != EModSource.DLC ? (mod_based_gentelman_row._Locked ? "TRUE" : "FALSE") : "FALSE",
                                        modSource != EModSource.DLC ? (mod_based_gentelman_row._Hidden ? "TRUE" : "FALSE") : "FALSE",
                                        "0",
                                        "-1"
                                        );

                                    // The row built above is keyed by the mod ID. It uses the
                                    // mod's name and bio, the mod's skin and voice ids when set
                                    // (otherwise the base row's), and copies offsets, animation
                                    // and gender from the base row. Locked and hidden are
                                    // inherited except for DLC, which always gets "FALSE".
                                    // Vulnerabilities are copied entry by entry into the new row's
                                    // own list.
                                    foreach (string one_vulnerability in mod_based_gentelman_row._Vulnerability)
                                    {
                                        new_g_row._Vulnerability.Add(one_vulnerability);
                                    }
                                    
                                    if (GameSettings.Instance.ShowWorkshopLogs) { Debug.Log("Add Gentelman to List"); }

                                    // The row is registered even when the mod was marked corrupted
                                    // or incomplete above; the show and play checks filter such
                                    // mods out by state.
                                    GentelmenListManager.AddGentelman(modData._InternalData.ID, new_g_row);
                                }
                            }
                            break;
                        default:
                            {
                                Debug.LogError("Unknown ModType!");
                            }
                            break;
                    }
                }
            }

            // Precedence: parse or base-character failure gives `CORRUPTED`. `UNSUPPORTED` and
            // `INCOMPLETE` are kept. Any remaining mod missing either the voice or skin flag
            // becomes `CORRUPTED`. Only a character mod with both voice and skin resolved stays
            // `ACTIVE`.
            if (forceCorrupted)
            {
                Debug.LogError("forceCorrupted");
                modData._InternalData.State = EModState.CORRUPTED;
            }
            else if (modData._InternalData.State != EModState.UNSUPPORTED
                && modData._InternalData.State != EModState.INCOMPLETE)
            {
                if (!correctLoaded
                    || correctLoadedSkin == false)
                {
                    Debug.LogError("Item is corrupted: " + (ModFileName));
                    modData._InternalData.State = EModState.CORRUPTED;
                }
            }
           
            // A record whose parse failed keeps the file name and the original non-null character
            // data, so it is still listed. A parsed file with no character data is returned but
            // not listed.
            if(modData._NameID.Length > 0
                && modData._CharacterData != null)
            {
                AddToOwnedMod(modData);
            }

            return modData;
        }
        catch (System.Exception e)
        {
            // An exception thrown before `AddToOwnedMod` means the mod is neither listed nor
            // returned.
            Debug.LogError("LoadItem Fail!: " + e);
        }

        return null;
    }

    /// <summary>
    /// The first pass retries `INCOMPLETE` character mods against assets registered after them and
    /// points their row at the matching registered voice or spritesheet id. The second pass syncs
    /// the player's `HiddenMods` with the mods actually loaded.
    /// </summary>
    private void VerifyMods()
    {
        if (GameSettings.Instance.ShowOtherLogs) { Debug.Log("VerifyMods"); }

        foreach (WorkshopMod modData in AllOwnedMods)
        {
            if (modData != null
                && modData._InternalData.ID.Length > 0
                && modData._InternalData.State == EModState.INCOMPLETE)
            {
                switch (modData._Type)
                {
                    case EModType.CHARACTER_SKIN:
                        {
                            if(modData._CharacterData != null
                                && modData._CharacterData._ModedCharacterNameID.Length > 0)
                            {
                                GentelmenListRow gentelman_desc = GentelmenListManager.GetGentelmanDesc(modData._InternalData.ID, false);
                                if (gentelman_desc != null)
                                {
                                    bool isVORight = false;
                                    // An empty voice or spritesheet id counts as satisfied here,
                                    // since the row then uses the base character's asset.
                                    if(modData._CharacterData._VO_ID.Length <= 0)
                                    {
                                        isVORight = true;
                                    }
                                    else if (gentelman_desc._VO_ID != modData._CharacterData._VO_ID)
                                    {
                                        foreach (GentelmenListManager.AdditionalVO one_add_vo in GentelmenListManager.AdditionalVOList)
                                        {
                                            if (one_add_vo._VO_ID.ToLower() == modData._CharacterData._VO_ID.ToLower())
                                            {
                                                isVORight = true;
                                                // The match ignores case; the row takes the
                                                // registered entry's exact id so later lookups by
                                                // that id succeed.
                                                gentelman_desc._VO_ID = one_add_vo._VO_ID;

                                                Debug.LogError(modData._InternalData.ID + " - VO source fixed to " + one_add_vo._VO_ID);

                                                break;
                                            }
                                        }
                                    }

                                    bool isSpriteRigth = false;
                                    if (modData._CharacterData._Spritesheet.Length <= 0)
                                    {
                                        isSpriteRigth = true;
                                    }
                                    else if (gentelman_desc._Spritesheet != modData._CharacterData._Spritesheet)
                                    {
                                        foreach (GentelmenListManager.AdditionalSpritesheet one_add_sheet in GentelmenListManager.AdditionalSpritesheetList)
                                        {
                                            if (one_add_sheet._Spritesheet_ID.ToLower() == modData._CharacterData._Spritesheet.ToLower())
                                            {
                                                isSpriteRigth = true;
                                                gentelman_desc._Spritesheet = one_add_sheet._Spritesheet_ID;

                                                Debug.LogError(modData._InternalData.ID + " - Spritesheet source fixed to " + one_add_sheet._Spritesheet_ID);

                                                break;
                                            }
                                        }
                                    }

                                    // Both parts must be resolved in this pass for the mod to
                                    // become `ACTIVE`; otherwise it stays `INCOMPLETE` until the
                                    // next reload.
                                    if (isVORight
                                        && isSpriteRigth)
                                    {
                                        modData._InternalData.State = EModState.ACTIVE;
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        // Runs only when every source was loaded. After a filtered reload, mods that were simply
        // not loaded would otherwise look missing and be dropped from `HiddenMods`.
        if (VisibleModsBySource == EModSource.MAX_COUNT
            && GameState.Instance.SteamEnabled
            && GameState.Instance.SteamWorkshopEnabled)
        {
            // The loop walks backwards so `RemoveAt` does not shift entries that are still to be
            // visited. A listed mod that was loaded gets its row hidden; an ID matching no loaded
            // mod is removed from the list.
            for (int i = GameState.Instance.Data.HiddenMods.List.Count - 1; i >= 0; --i)
            {
                bool found = false;

                foreach (WorkshopMod modData in AllOwnedMods)
                {
                    if (modData._InternalData.ID == GameState.Instance.Data.HiddenMods.List[i])
                    {
                        found = true;

                        switch (modData._Type)
                        {
                            case EModType.CHARACTER_SKIN:
                                {
                                    GentelmenListRow gentelman_desc = GentelmenListManager.GetGentelmanDesc(modData._InternalData.ID, false);
                                    if (gentelman_desc != null)
                                    {
                                        gentelman_desc._Hidden = true;
                                    }
                                }
                                break;
                        }

                        break;
                    }
                }

                if (!found)
                {
                    Debug.LogError("Remove from HiddenMods: " + GameState.Instance.Data.HiddenMods.List[i]);

                    GameState.Instance.Data.HiddenMods.List.RemoveAt(i);
                }
            }
        }
    }

    void Update()
    {
        MaintainSteamWorkshopCallbacks();
    }

    /// <summary>
    /// Returns 0 for a missing folder. Exclusions compare full paths after normalising slashes and
    /// case. Extensions are compared case-insensitively and include the dot; a null or empty array
    /// accepts every file. For example, with `[".wav"]`, a folder holding a.wav (10 bytes) and
    /// b.txt (5 bytes) returns 10.
    /// </summary>
    static public long GetDirectorySize(string parentDirectory, bool withChildren = true, string[] onlyFilesWithExtensions = null, List<string> exludedFilePaths = null)
    {
        long totalSize = 0;

        if (Directory.Exists(parentDirectory))
        {
            DirectoryInfo dir_info = new DirectoryInfo(parentDirectory);

            if (dir_info != null)
            {
                foreach (FileInfo one_file_info in dir_info.GetFiles())
                {
                    if (exludedFilePaths != null)
                    {
                        bool is_excluded = false;

                        foreach (string exludedFile_fullPath in exludedFilePaths)
                        {
                            if (Path.GetFullPath(exludedFile_fullPath).Replace("\\", "/").ToLower()
                                == Path.GetFullPath(one_file_info.FullName).Replace("\\", "/").ToLower())
                            {
                                is_excluded = true;
                                break;
                            }
                        }

                        if (is_excluded)
                        {
                            continue;
                        }
                    }

                    if (onlyFilesWithExtensions != null
                        && onlyFilesWithExtensions.Length > 0)
                    {
                        bool pass_test = false;

                        foreach (string pass_extension in onlyFilesWithExtensions)
                        {
                            if (one_file_info.Extension.ToLower() == pass_extension.ToLower())
                            {
                                pass_test = true;
                                break;
                            }
                        }

                        if (!pass_test)
                        {
                            continue;
                        }
                    }

                    totalSize += one_file_info.Length;
                }
            }

            if (withChildren)
            {
                DirectoryInfo[] subdirs = dir_info.GetDirectories();
                foreach (DirectoryInfo subDir in subdirs)
                {
                    // Each subfolder is measured with the same filters, so the total matches what
                    // `DirectoryCopy` with the same arguments counts as progress.
                    totalSize += GetDirectorySize(subDir.FullName, withChildren, onlyFilesWithExtensions, exludedFilePaths);
                }
            }
        }

        return totalSize;
    }

    /// <summary>
    /// Returns 0 for a path that does not exist, so a missing file and an empty file cannot be told
    /// apart.
    /// </summary>
    static public long GetFileSize(string filePath)
    {
        if (File.Exists(filePath))
        {
            FileInfo info = new FileInfo(filePath);
            if (info != null)
            {
                return info.Length;
            }
        }

        return 0;
    }

    public void RedirectToAgreementPage()
    {
    }

    //PROGRESS PANEL
    static public int DuringCopyingDirsCount = 0;

    /// <summary>
    /// Shared state for `DirectoryCopy`. `DuringCopyingDirsCount` counts folder copies still
    /// running and is set to -1 once the outermost one ends, which is the signal
    /// `BackupVoCoroutine` waits for. `CopyingResult` collects error text, and `BreakCopying`
    /// requests a stop.
    /// </summary>
    static public string CopyingResult = string.Empty;
    static public bool BreakCopying = false;
    static public ProgressPanel CopyingProgressPanel = null;

    /// <summary>
    /// Each call adds one to the counter while it runs, and subfolders are copied by yielding on
    /// nested coroutines, so a parent finishes after its children. Example with one subfolder: root
    /// 0→1, child 1→2, child 2→1, root 1→0, then 0 becomes -1. If a stop was requested before
    /// entry, nothing is counted, and a counter at 0 becomes -1 at once.
    /// </summary>
    public IEnumerator DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool progressBar = false, string[] onlyFilesWithExtensions = null, List<string> exludedFilePaths = null)
    {
        if (!BreakCopying)
        {
            ++DuringCopyingDirsCount;

            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                CopyingResult = CopyingResult + @"
DirectoryCopy FAIL! Source directory does not exist or could not be found: "
                    + sourceDirName + @"
";
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                // Checked before every file, so a stop request takes effect between files; the
                // file being copied is always finished.
                if (BreakCopying)
                {
                    break;
                }

                if (exludedFilePaths != null)
                {
                    bool is_excluded = false;

                    foreach (string exludedFile_fullPath in exludedFilePaths)
                    {
                        if (Path.GetFullPath(exludedFile_fullPath).Replace("\\", "/").ToLower()
                            == Path.GetFullPath(file.FullName).Replace("\\", "/").ToLower())
                        {
                            Debug.LogError("Exclude " + Path.GetFullPath(exludedFile_fullPath).Replace("\\", "/").ToLower());
                            is_excluded = true;
                            break;
                        }
                    }

                    if (is_excluded)
                    {
                        continue;
                    }
                }

                if(onlyFilesWithExtensions != null
                    && onlyFilesWithExtensions.Length > 0)
                {
                    bool pass_test = false;

                    foreach(string pass_extension in onlyFilesWithExtensions)
                    {
                        if (file != null
                            && file.Extension.ToLower() == pass_extension.ToLower())
                        {
                            pass_test = true;
                            break;
                        }
                    }

                    if(!pass_test)
                    {
                        continue;
                    }
                }

                if (file == null
                    || file.Exists == false)
                {
                    CopyingResult = CopyingResult + @"
Copying file fail! File disappear during copying: "
                        + file.FullName + @"
";
                    continue;
                }

                string temppath = System.IO.Path.Combine(destDirName, file.Name);

                // Progress is added before the same-size skip so skipped files still count, and
                // the bar can reach the total measured by `GetDirectorySize`.
                if (progressBar
                    && CopyingProgressPanel)
                {
                    CopyingProgressPanel.CurrentBytes += file.Length;

                    CopyingProgressPanel.UpdateProgress(string.Empty, file.Name);
                }

                // A destination file of equal length is treated as already copied; contents are
                // not compared.
                if (File.Exists(temppath)
                    && new FileInfo(temppath).Length == file.Length)
                {
                    Debug.LogError("SameFileSize: " + temppath);
                    continue;
                }

                // When a progress bar is shown, yielding before each copy gives the panel a frame
                // to redraw.
                if (progressBar)
                {
                    yield return new WaitForSeconds(0.000001f);
                }

                try
                {
                    // Existing files are overwritten. A failure is added to `CopyingResult` and
                    // logged, and copying continues with the next file.
                    file.CopyTo(temppath, true);
                }
                catch
                {
                    CopyingResult = CopyingResult + @"
Can't override file! "
                        + file.FullName + @"
";
                    Debug.LogError("Can't override file: " + file.FullName);
                }
            }

            // Skipped after a stop request so no further subfolder copies start.
            if (!BreakCopying)
            {
                if (copySubDirs)
                {
                    foreach (DirectoryInfo subdir in dirs)
                    {
                        if (subdir == null
                            || subdir.Exists == false)
                        {
                            CopyingResult = CopyingResult + @"
Copying direcotry Fail! Directory disappear during copying: "
                                + subdir.FullName + @"
";
                            Debug.LogError("Copying direcotry Fail! Directory disappear during copying: " + subdir.FullName);
                            continue;
                        }

                        string temppath = System.IO.Path.Combine(destDirName, subdir.Name);
                        yield return StartCoroutine(DirectoryCopy(subdir.FullName, temppath, copySubDirs, progressBar, onlyFilesWithExtensions, exludedFilePaths));
                    }
                }
            }

            --DuringCopyingDirsCount;
        }

        if (DuringCopyingDirsCount <= 0)
        {
            DuringCopyingDirsCount = -1;
        }
    }

    //BackupVO
    static public bool BackupSuccessed = false;
    /// <summary>
    /// `BackupSuccessed` is set to true at the start of each backup and to false on any error text
    /// or stop. This coroutine only ever sets `BackupFinished` to true; clearing it before a new
    /// backup is left to the caller.
    /// </summary>
    static public bool BackupFinished = false;

    /// <summary>
    /// Resets the shared copy state, starts `DirectoryCopy` for `.wav` files without waiting on it
    /// directly, and then waits until the counter goes negative or a stop is requested. Afterwards
    /// it reports errors, finishes the panel and resets the shared fields.
    /// </summary>
    public IEnumerator BackupVoCoroutine(string voFullPath, string characterVOSaveDir, ProgressPanel progressPanel = null, List<string> exludedFilePaths = null, long additionalBytes = 0)
    {
        Debug.Log("Start BackupVoCoroutine...");

        CopyingProgressPanel = progressPanel;
        BreakCopying = false;
        CopyingResult = string.Empty;

        BackupSuccessed = true;

        // A missing source folder ends the wait at once, and the error text marks the backup as
        // failed.
        if (!Directory.Exists(voFullPath))
        {
            CopyingResult = CopyingResult + @"
" + "Voice Over Source Directory doesn't exist! " + voFullPath;
            DuringCopyingDirsCount = -1;
        }
        else
        {
            DuringCopyingDirsCount = 0;

            try
            {
                Debug.Log("copying vo...");

                // The panel total is the size of the `.wav` files, minus exclusions, plus
                // `additionalBytes`. When `additionalBytes` is positive, this coroutine leaves the
                // panel open and `BreakCopying` unchanged for the caller.
                long totalBytes = GetDirectorySize(voFullPath, true, new string[] { ".wav" }, exludedFilePaths);

                if (progressPanel != null)
                {
                    progressPanel.gameObject.SetActive(true);
                    progressPanel.SetCloseButtonInteractable(true);
                    // The close button only sets the flag; `DirectoryCopy` stops at its next file
                    // and the wait below ends at once.
                    progressPanel.ActionOnCloseButton = () =>
                    {
                        BreakCopying = true;
                    };

                    progressPanel.TotalBytes = totalBytes + additionalBytes;

                    progressPanel.UpdateProgress(ScriptLocalization.Get("SteamWorkshop/CREATING_A_BACKUP"), string.Empty);
                }

                // With no `.wav` bytes there is nothing to copy, so the wait is released
                // immediately, even if the folder holds other files.
                if (totalBytes <= 0)
                {
                    DuringCopyingDirsCount = -1;
                }
                else
                {
                    StartCoroutine(
                        Instance.DirectoryCopy(
                            voFullPath,
                            characterVOSaveDir,
                            true,
                            progressPanel != null ? true : false,
                            new string[] { ".wav" },
                            exludedFilePaths
                            )
                        );
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);

                BackupSuccessed = false;
                DuringCopyingDirsCount = -1;
                CopyingResult = CopyingResult + @"Copy Voice Over directory fail: " + e + @"

";
            }
        }

        // Completion is detected through the shared counter rather than by yielding on the copy
        // coroutine, so a stop request also ends the wait while a copy is still running.
        yield return new WaitUntil
        (
            () =>
            {
                return DuringCopyingDirsCount < 0 || BreakCopying;
            }
        );

        // Errors are shown in the recorder's info box when one exists, otherwise in the editor's;
        // with neither, they only reach the log further below.
        if (CopyingResult.Length > 0)
        {
            if (VoiceOverRecorder.Instance)
            {
                VoiceOverRecorder.PrintInfoBox("Copying Voice Over FAIL!" + @"
" + CopyingResult);
            }
            else if (WorkshopEditorController.Instance)
            {
                WorkshopEditorController.PrintInfoBox("Copying Voice Over FAIL!" + @"
" + CopyingResult);
            }
        }

        // Only when no further work shares the panel. A clean run shows success and hides the
        // panel, while a failure or stop leaves it visible with the failure text.
        if (progressPanel != null && additionalBytes <= 0)
        {
            if (BreakCopying == false
            && BackupSuccessed)
            {
                progressPanel.SetFinished(true, ScriptLocalization.Get("SteamWorkshop/CREATING_A_BACKUP_SUCCESS"));

                progressPanel.gameObject.SetActive(false);
            }
            else
            {
                progressPanel.SetFinished(true, ScriptLocalization.Get("SteamWorkshop/CREATING_A_BACKUP_FAIL"));
            }
        }

        if (CopyingResult.Length > 0
            || BreakCopying)
        {
            BackupSuccessed = false;
        }

        // A short pause before the shared state is reset; the counter is then set to -1 again,
        // whatever it held.
        yield return new WaitForSeconds(0.0001f);

        DuringCopyingDirsCount = -1;

        if (CopyingResult.Length > 0)
        {
            Debug.LogError(CopyingResult);
        }

        CopyingProgressPanel = null;
        CopyingResult = string.Empty;

        // When more work follows (`additionalBytes` positive), a stop request is kept so the
        // caller can see it.
        if (additionalBytes <= 0)
        {
            BreakCopying = false;
        }

        BackupFinished = true;

        Debug.Log("End BackupVoCoroutine");
    }

    private void MaintainSteamWorkshopCallbacks()
    {
    }

  
}
