/*
 * Holds the state and UI references for a voice-over recording screen. AtomElementData is one list
 * entry per atom, special line or dialogue scene, and compares how many primary recorded clips it
 * has against a maximum. RecordData is one recorded clip: it builds the clip's display name and a
 * relative folder path from the atom kind and its plural and alternative flags.
 * AtomElementData.UpdateText reads the shared AtomToRecordsCache and SceneIntrosOutros through the
 * static Instance, so both must be filled before it recounts. RecordData reaches its atom through
 * AtomElementDataHandle. Recording limits are kept in whole seconds and turned into sample counts
 * through TargetFrequency.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Public fields are serialized by Unity and can be set in the inspector; fields marked
/// NonSerialized hold runtime-only state that is rebuilt rather than saved.
/// </summary>
public class VoiceOverRecorder : MonoBehaviour
{
    /// <summary>
    /// Static handle read by AtomElementData.UpdateText. It is null until assigned, and a recount
    /// or a dialogue label update would then throw.
    /// </summary>
    public static VoiceOverRecorder Instance;

    public string OriginalVoiceOverID = "Potter";
    public string CurrentGentelmanID = "Potter";
    public string BuiltInGentelmanID = "Potter";
    public string CurrentVODirectoryPath = string.Empty;

    [NonSerialized] private WorkshopController.WorkshopMod ModData = null;
    [NonSerialized] private Google2u.GentelmenListRow BuiltInGentelmanDesc = null;

    public Image PortraitImage;
    public Text GentelmanIDText;
    public Text GentelmanNameText;
    public Text TotalProgressText;
    public Text DeviceStateText;
    public Button ChangeDeviceButton;
    public Button BackupButton;
    public ProgressPanel BackupProgressPanel;
    public ConfirmBox BackupConfirmBox;
    public InfoBox ResultInfoBox;

    public RectTransform LeftColumn;
    public RectTransform RightColumn;

    [Serializable]
    public class AtomElementData
    {
        /// <summary>
        /// Key looked up in the inner dictionaries of AtomToRecordsCache and in SceneIntrosOutros.
        /// It is shown with underscores replaced by spaces for specials and dialogues.
        /// </summary>
        public string AtomID;
        public string FileParentDir;
        /// <summary>
        /// Upper bound shown in the count label. A value of 0 hides that label, and it is compared
        /// with CustomFilesCount to pick the label colour.
        /// </summary>
        public int MaxFilesCount = 1;
        public string SpecialID = null;
        public string SceneID = null;

        /// <summary>
        /// UpdateText only ever sets this to true when it finds a dirty record, so whatever saves
        /// the records has to clear it.
        /// </summary>
        public bool IsDirty = false;

        [NonSerialized] public Atom AtomHandle;
        [NonSerialized] public Text InfoTextLabel = null;
        [NonSerialized] public Text CountTextLabel = null;
        /// <summary>
        /// Number of primary records that have a loaded clip. A recount in UpdateText rebuilds it.
        /// </summary>
        [NonSerialized] public int CustomFilesCount = 0;

        /// <summary>
        /// Chooses which of the three label formats UpdateText writes.
        /// </summary>
        [NonSerialized] public VoiceOverTypeEnum VoiceOverType = VoiceOverTypeEnum.Atoms;

        [NonSerialized] public GameObject GameObjectInList = null;
        [NonSerialized] public GenericButton GenericButtonInList = null;

        /// <summary>
        /// Passing a non-negative newCustomCount takes that number as the count as is and skips the
        /// cache scan. Passing the default -1 recounts from AtomToRecordsCache. A negative
        /// newMaxFilesCount keeps the current maximum. The method then refreshes both labels' text
        /// and colour.
        /// </summary>
        public void UpdateText(int newCustomCount = -1, int newMaxFilesCount = -1)
        {
            if (newCustomCount >= 0)
            {
                CustomFilesCount = newCustomCount;
            }
            else
            {
                // Reset before counting so that repeated calls do not add on top of the last
                // result.
                CustomFilesCount = 0;

                int foundDirty = 0;
                // Both dictionaries of the two-element cache are scanned, so records from either
                // one count toward the total.
                for (int i = 0; i < VoiceOverRecorder.Instance.AtomToRecordsCache.Length; i++)
                {
                    // The inner dictionary is read with j as an int key, not as a position. Its
                    // keys must therefore run 0 to Count-1 without gaps, or the lookup throws
                    // KeyNotFoundException.
                    for (int j = 0; j < VoiceOverRecorder.Instance.AtomToRecordsCache[i].Count; j++)
                    {
                        if (VoiceOverRecorder.Instance.AtomToRecordsCache[i][j].ContainsKey(AtomID))
                        {
                            foreach (RecordData rd in VoiceOverRecorder.Instance.AtomToRecordsCache[i][j][AtomID])
                            {
                                // Records without a clip are ignored entirely. Primary ones add to
                                // the count. Dirtiness is counted whether or not the record is
                                // primary.
                                if (rd != null && rd.RecordClip)
                                {
                                    if (rd.Primary)
                                    {
                                        CustomFilesCount++;
                                    }
                                    if (rd.IsDirty)
                                    {
                                        foundDirty++;
                                    }
                                }
                            }
                        }
                    }
                }
                // A clean scan leaves an earlier true value in place rather than resetting it.
                if (foundDirty > 0)
                {
                    IsDirty = true;
                }
            }

            if (newMaxFilesCount >= 0)
            {
                MaxFilesCount = newMaxFilesCount;
            }

            // The Unity object check skips labels that are unassigned or destroyed, so an entry
            // with no UI still gets its counts updated.
            if (CountTextLabel)
            {
                // With a maximum of 3 and 2 primary clips, the label reads "(2/3) " with a
                // trailing space. A maximum of 0 hides the label instead.
                if(MaxFilesCount > 0)
                {
                    CountTextLabel.gameObject.SetActive(true);
                    CountTextLabel.text = "(" + CustomFilesCount + "/" + MaxFilesCount + ") ";
                }
                else
                {
                    CountTextLabel.gameObject.SetActive(false);
                }
            }
            if (InfoTextLabel)
            {
                // The atom branch uses AtomHandle.ID rather than AtomID, so AtomHandle must be set
                // for atom entries. A trailing asterisk marks unsaved changes in every format.
                if(VoiceOverType == VoiceOverTypeEnum.Atoms)
                    InfoTextLabel.text = AtomHandle.ID.Replace("_", " ") + " (" + GetAtomTypeLocalizedName(AtomHandle) + ")" + (IsDirty ? "*" : string.Empty);
                else if(VoiceOverType == VoiceOverTypeEnum.Specials)
                    InfoTextLabel.text = AtomID.Replace("_", " ") + " (" + I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_SPECIAL").ToUpper() + ")" + (IsDirty ? "*" : string.Empty);
                else if (VoiceOverType == VoiceOverTypeEnum.Scenes)
                {
                    // Dialogue entries also append the scene's intro and outro text on a second
                    // line when SceneIntrosOutros has an entry for this ID.
                    string outp = AtomID.Replace("_", " ") + " (" + I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_DIALOGUE").ToUpper() + ")" + (IsDirty ? "*" : string.Empty);
                    if (VoiceOverRecorder.Instance.SceneIntrosOutros.ContainsKey(AtomID))
                    {
                        outp += "\n" + VoiceOverRecorder.Instance.SceneIntrosOutros[AtomID];
                    }
                    InfoTextLabel.text = outp;
                }
            }
            // Orange means partly filled: more than one slot, at least one used, not all. Green
            // means count is at or above the maximum, so max 3 with 3 clips, or max 0 with 0
            // clips, is green. Anything else is white, such as max 1 with 0 clips.
            if (MaxFilesCount > 1 && CustomFilesCount > 0 && CustomFilesCount < MaxFilesCount)
            {
                if(InfoTextLabel)
                    InfoTextLabel.color = new Color(1, 0.5f, 0, 1);
                if(CountTextLabel)
                    CountTextLabel.color = new Color(1, 0.5f, 0, 1);
            }
            else if (CustomFilesCount >= MaxFilesCount)
            {
                if(InfoTextLabel)
                    InfoTextLabel.color = new Color(0.2f, 1, 0, 1);
                if(CountTextLabel)
                    CountTextLabel.color = new Color(0.2f, 1, 0, 1);
            }
            else
            {
                if(InfoTextLabel)
                    InfoTextLabel.color = new Color(1, 1, 1, 1);
                if(CountTextLabel)
                    CountTextLabel.color = new Color(1, 1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Selects the label format in AtomElementData and the top-level folder in
    /// RecordData.GetSubPath.
    /// </summary>
    public enum VoiceOverTypeEnum
    {
        Atoms,
        Scenes,
        Specials,
    }

    /// <summary>
    /// Returns the upper-cased localized name for the six handled atom types. It falls back to the
    /// enum name for other types, or when the localized lookup comes back empty. A null or
    /// destroyed atom gives an empty string.
    /// </summary>
    public static string GetAtomTypeLocalizedName(Atom atom)
    {
        if (!atom)
        {
            return string.Empty;
        }

        string TemplateSuffix = string.Empty;
        switch (atom.GetAtomType())
        {
            case Atom.AtomType.AND_CONNECTOR:
            case Atom.AtomType.BECAUSE_CONNECTOR:
            case Atom.AtomType.BUT_CONNECTOR:
                TemplateSuffix = I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_CONJUCTION");
                break;
            case Atom.AtomType.FINISHER:
                TemplateSuffix = I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_FINISHER");
                break;
            case Atom.AtomType.COMEBACK:
                TemplateSuffix = I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_COMEBACK");
                break;
            case Atom.AtomType.OBJECT:
                TemplateSuffix = I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_OBJECT");
                break;
            case Atom.AtomType.PREDICATE:
                TemplateSuffix = I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_PREDICATE");
                break;
            case Atom.AtomType.VERBPHRASE:
                TemplateSuffix = I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_VERBPHRASE");
                break;
        }

        // An empty lookup result falls through to the raw enum name, so the label is never left
        // blank for a valid atom.
        if (TemplateSuffix.Length > 0)
        {
            return TemplateSuffix.ToUpper();
        }
        return atom.GetAtomType().ToString();
    }

    [Serializable]
    public class RecordData
    {
        /// <summary>
        /// Back-link that UpdateRecordClipName and GetSubPath use to learn the atom's type.
        /// GetSubPath dereferences it for atom records without a null check, so it must be set
        /// before that call.
        /// </summary>
        [NonSerialized] public AtomElementData AtomElementDataHandle;

        public string AtomID;
        public string AtomDescName;
        public string FileParentDir;

        /// <summary>
        /// Picks the Single or Plural folder and name suffix, but only for predicates and verb
        /// phrases.
        /// </summary>
        public bool Plural;
        /// <summary>
        /// Picks Normal or Alternative. For objects it picks Objects or Subjects instead.
        /// </summary>
        public bool Alternative;

        public VoiceOverTypeEnum VoiceOverType;

        /// <summary>
        /// Only primary records with a clip count toward AtomElementData.CustomFilesCount.
        /// </summary>
        public bool Primary;

        [NonSerialized] public GenericButton RecordElementButton;
        [NonSerialized] public Text RecordElementTextLabel;

        public AudioClip RecordClip;

        /// <summary>
        /// A negative value means no index suffix. Zero or more appends "_" plus the index to the
        /// names.
        /// </summary>
        public int ClipIndex = -1;

        public string FilePath;

        public DateTime CreationTime;

        /// <summary>
        /// New records start dirty, so they show an asterisk until something clears the flag.
        /// </summary>
        public bool IsDirty = true;

        /// <summary>
        /// Works out which switches the atom supports, builds one underscore-prefixed suffix for
        /// each, then writes AtomDescName with the AtomID in front and the clip name without it.
        /// For example, with AtomID "foo", a predicate with both forms, Plural true and ClipIndex
        /// 2, AtomDescName becomes "foo_" plus the localized plural word plus "_2", and the clip
        /// name drops "foo_". Nothing is changed when there is no clip.
        /// </summary>
        public void UpdateRecordClipName()
        {
            if (!RecordClip)
            {
                return;
            }

            bool HasPluralSwitch;
            bool HasNormalAlternativeSwitch;
            bool IsObject = false;

            // Specials, scenes and atom records without a handle get no plural or alternative
            // suffix, so only the index can appear in their names.
            if (VoiceOverType == VoiceOverTypeEnum.Atoms && AtomElementDataHandle != null && AtomElementDataHandle.AtomHandle)
            {
                if (AtomElementDataHandle.AtomHandle.IsConnector())
                {
                    HasPluralSwitch = false;
                    HasNormalAlternativeSwitch = true;
                }
                else if (AtomElementDataHandle.AtomHandle.IsFinisher() || AtomElementDataHandle.AtomHandle.IsComeback())
                {
                    HasPluralSwitch = false;
                    // Finishers and comebacks get the normal/alternative suffix only when the atom
                    // reports an alternative.
                    HasNormalAlternativeSwitch = AtomElementDataHandle.AtomHandle.HasAlternative();
                }
                else if (AtomElementDataHandle.AtomHandle.IsObject())
                {
                    // Objects take the object/subject words in place of normal/alternative. The
                    // IsObject branch below is checked before HasNormalAlternativeSwitch.
                    IsObject = true;

                    HasPluralSwitch = false;
                    HasNormalAlternativeSwitch = true;
                }
                else if (AtomElementDataHandle.AtomHandle.IsPredicate())
                {
                    // A plural suffix is only added when the atom has both forms. An atom with
                    // only one form gets no singular or plural word.
                    HasPluralSwitch = AtomElementDataHandle.AtomHandle.HasSingle && AtomElementDataHandle.AtomHandle.HasPlural;
                    HasNormalAlternativeSwitch = false;
                }
                else if (AtomElementDataHandle.AtomHandle.IsVerbphrase())
                {
                    HasPluralSwitch = AtomElementDataHandle.AtomHandle.HasSingle && AtomElementDataHandle.AtomHandle.HasPlural;
                    HasNormalAlternativeSwitch = true;
                }
                else
                {
                    HasPluralSwitch = false;
                    HasNormalAlternativeSwitch = false;
                }
            }
            else
            {
                HasPluralSwitch = false;
                HasNormalAlternativeSwitch = false;
            }

            string PlurWord = string.Empty;
            string NAltWord = string.Empty;
            string ClipIndexWord = string.Empty;

            if (HasPluralSwitch)
            {
                PlurWord = "_" + (!Plural ? I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_SINGLE") : I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_PLURAL"));
            }
            if (IsObject)
            {
                NAltWord = "_" + (!Alternative ? I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_OBJECT") : I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_SUBJECT"));
            }
            else if (HasNormalAlternativeSwitch)
            {
                NAltWord = "_" + (!Alternative ? I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_NORMAL") : I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_ALTERNATIVE"));
            }
            if(ClipIndex >= 0)
            {
                ClipIndexWord = "_" + ClipIndex;
            }

            AtomDescName = AtomID + PlurWord + NAltWord + ClipIndexWord;
            string ClipName = PlurWord + NAltWord + ClipIndexWord;
            // Removes the separator left in front by the first suffix. When no suffix applies, the
            // clip name becomes an empty string.
            ClipName = ClipName.TrimStart(new char[] { '_' });
            RecordClip.name = ClipName;
        }

        public void UpdateText()
        {
            TimeSpan TimeSpan = System.TimeSpan.FromSeconds(RecordClip.length);
            // Needs both RecordClip and RecordElementTextLabel set. The creation time uses a fixed
            // year-month-day, 24-hour format whatever the locale.
            string text = RecordClip.name + " - " + CreationTime.ToString("yyyy-MM-dd HH:mm:ss") + (IsDirty ? "*" : string.Empty);
            if(Primary)
            {
                text += " (" + I2.Loc.ScriptLocalization.Get("SteamWorkshop/VO_REC_PRIMARY") + ")";
            }

            RecordElementTextLabel.text = text;
        }

        /// <summary>
        /// Builds a relative folder from the record's type and flags. For example, a plural
        /// alternative verb phrase gives Atoms/Verbphrases/Plural/Alternative, and a
        /// non-alternative object gives Atoms/Objects/Objects. Scenes and specials use their
        /// FileParentDir under a fixed top folder. Path.Combine inserts the platform's separator.
        /// </summary>
        public string GetSubPath()
        {
            string SubPath = string.Empty;
            if (VoiceOverType == VoiceOverTypeEnum.Atoms)
            {
                SubPath = "Atoms";
                Atom atom = AtomElementDataHandle.AtomHandle;
                if (atom)
                {
                    switch (atom.GetAtomType())
                    {
                        case Atom.AtomType.AND_CONNECTOR:
                        case Atom.AtomType.BECAUSE_CONNECTOR:
                        case Atom.AtomType.BUT_CONNECTOR:
                            SubPath = Path.Combine(SubPath, "Conjuctions");
                            if (Alternative)
                            {
                                SubPath = Path.Combine(SubPath, "Alternative");
                            }
                            else
                            {
                                SubPath = Path.Combine(SubPath, "Normal");
                            }
                            break;
                        case Atom.AtomType.FINISHER:
                        case Atom.AtomType.COMEBACK:
                            SubPath = Path.Combine(SubPath, "Finishers");
                            if (Alternative)
                            {
                                SubPath = Path.Combine(SubPath, "Alternative");
                            }
                            else
                            {
                                SubPath = Path.Combine(SubPath, "Normal");
                            }
                            break;
                        case Atom.AtomType.OBJECT:
                            SubPath = Path.Combine(SubPath, "Objects");
                            if (Alternative)
                            {
                                SubPath = Path.Combine(SubPath, "Subjects");
                            }
                            else
                            {
                                SubPath = Path.Combine(SubPath, "Objects");
                            }
                            break;
                        case Atom.AtomType.PREDICATE:
                            SubPath = Path.Combine(SubPath, "Predicates");
                            if (Plural)
                            {
                                SubPath = Path.Combine(SubPath, "Plural");
                            }
                            else
                            {
                                SubPath = Path.Combine(SubPath, "Single");
                            }
                            break;
                        case Atom.AtomType.VERBPHRASE:
                            SubPath = Path.Combine(SubPath, "Verbphrases");
                            if (Plural)
                            {
                                SubPath = Path.Combine(SubPath, "Plural");
                            }
                            else
                            {
                                SubPath = Path.Combine(SubPath, "Single");
                            }
                            if (Alternative)
                            {
                                SubPath = Path.Combine(SubPath, "Alternative");
                            }
                            else
                            {
                                SubPath = Path.Combine(SubPath, "Normal");
                            }
                            break;
                        default:
                            // An unhandled atom type is logged, and the path stays at just
                            // "Atoms".
                            Debug.LogError("GetSubPath - Unknown Atom Type: " + atom.GetAtomType());
                            break;
                    }
                }
            }
            else if (VoiceOverType == VoiceOverTypeEnum.Scenes)
            {
                SubPath = "Scenes";
                // Path.Combine throws on a null FileParentDir, so scene and special records need
                // it set.
                SubPath = Path.Combine(SubPath, FileParentDir);
            }
            else if (VoiceOverType == VoiceOverTypeEnum.Specials)
            {
                SubPath = "Specials";
                SubPath = Path.Combine(SubPath, FileParentDir);
            }
            return SubPath;
        }
    }

    public static void PrintInfoBox(string newString)
    {
    }


    public ScrollRect AtomsScrollRect;
    public GameObject AtomElementPrefab;

    /// <summary>
    /// The atom entry currently chosen in the list. It is runtime-only.
    /// </summary>
    [NonSerialized] protected AtomElementData CurrentSelectedAtom = null;

    public ToggleGroup ShowAtomsAtomTypesToggleGroup;
    public Toggle ShowAllAtomsTypeToggle;
    public Toggle ShowObjectsTypeToggle;
    public Toggle ShowConnectorsTypeToggle;
    public Toggle ShowPredicatesTypeToggle;
    public Toggle ShowVerbphrasesTypeToggle;
    public Toggle ShowFinishersTypeToggle;
    public Toggle ShowSpecialsTypeToggle;
    public Toggle ShowDialoguesTypeToggle;

    public Dropdown FilterAtomTypesDropDown;

    public ToggleGroup ShowAtomsToggleGroup;
    public int CurrentShowAtomsToggleValue;
    public Toggle ShowAllAtomsToggle;
    public Toggle ShowUntouchedAtomsToggle;
    public Toggle ShowUncompletedAtomsToggle;
    public Toggle ShowCompletedAtomsToggle;

    public CanvasGroup SwitchesCanvasGroup;
    public Slider SinglePluralSwitch;
    public Text SingleSwitchText;
    public Text PluralSwitchText;
    public Slider NormalAlternativeSwitch;
    public Text NormalSwitchText;
    public Text AlternativeSwitchText;

    public Button BackButton;
    public Button TestVoiceOverButton;
    public Button SaveButton;

    public ScrollRect RecordsScrollRect;
    public GameObject RecordElementPrefab;

    /// <summary>
    /// The record currently chosen in the records list. IsSelectedRecordData also requires it to
    /// have a list button.
    /// </summary>
    [NonSerialized] protected RecordData SelectedRecordData = null;

    public Button RecordNewButton;
    public Button AssignButton;
    public Button DeleteButton;
    public Button ClearAllButton;

    /// <summary>
    /// A record without a list button counts as no selection, so callers can rely on the button
    /// being present when this returns true.
    /// </summary>
    bool IsSelectedRecordData()
    {
        return SelectedRecordData != null && SelectedRecordData.RecordElementButton != null;
    }

    public Slider PlayerProgressSlider;
    public Slider CutLeftSlider;
    public Slider CutRightSlider;

    public Text CurrentAtomText;
    public Text CurrentTimeText;
    public Text RecordNotifyStateText;

    public Button PlayOriginalVOButton;
    Text PlayOriginalVOButtonText;
    public Button PlayMyVOButton;
    Text PlayMyVOButtonText;

    public Button CutButton;
    public Button ResetCutButton;
    public Button CancelCutButton;

    public GameObject FrequencyChartImagePrefab;

    public List<Image> FrequencyChartImages = new List<Image>();

    public Toggle AutoPlayToggle;

    public Text RecordInfoText;

    private AudioClip LastDrawedClip = null;
    private GameObject LastSelection = null;

    /// <summary>
    /// The sample counts are seconds multiplied by TargetFrequency. With the defaults, 3 s × 44100
    /// gives 132300 samples, and the start delay plus record length gives (3 + 3) × 44100 = 264600.
    /// </summary>
    int SamplesToStartRecording { get { return TimeToStartRecording * TargetFrequency; } }
    int MaxSamplesForCurrentRecord { get { return MaxLengthForCurrentRecord * TargetFrequency; } }
    int MaxSamplesForCurrentRecordWithStart { get { return (TimeToStartRecording + MaxLengthForCurrentRecord) * TargetFrequency; } }
    int ExtendedSamplesAfterRecording { get { return ExtendedTimeAfterRecording * TargetFrequency; } }
    /// <summary>
    /// Unlike the properties above, this is in seconds, not samples. With the defaults it is 3 + 3
    /// + 1 = 7.
    /// </summary>
    int TotalMaxRecordingLength { get { return (TimeToStartRecording + MaxLengthForCurrentRecord + ExtendedTimeAfterRecording); } }

    /// <summary>
    /// Minimum record length in seconds, kept as a float, unlike the whole-second settings below.
    /// </summary>
    public float MinLengthForRecord = 0.1f;
    public int MinimumMaxLengthForCurrentRecord = 3;
    public int MaxLengthForCurrentRecord = 3;
    /// <summary>
    /// Sample rate that turns every whole-second setting into a sample count in the properties
    /// above.
    /// </summary>
    public int TargetFrequency = 44100;
    public int TimeToStartRecording = 3;
    public int ExtendedTimeAfterRecording = 1;
    float RecordDuration = 0;
    float CurrentRecordingDuration = 0;

    AudioClip PrevAudioSourceClip = null;
    bool PrevPlayingState = false;

    private Vector2 DefaultAutoPlayCheckmarkScale = Vector2.one;
    public AudioClip NewRecordAudioClip;
    public AudioClip OriginalVOAudioClip;
    public AudioSource MyAudioSource;

    bool DoPlayCurrentClipOnMouseUp = false;
    bool IsDuringRecording = false;
    bool DoStopRecording = false;

    string CurrentAtomID = "Temp";
    string CurrentDeviceName = string.Empty;
    string NewDeviceName = string.Empty;


    Vector3 PrevMousePosition = Vector3.zero;
    bool WasMouseMove = false;

    public bool AutoPlay;

    public GameObject DevicePromptBox;
    public ScrollRect DevicePromptScrollRect;
    public GameObject DevicePromptElement;
    public ToggleGroup DevicePromptElementsToggleGroup;
    public Text DevicePromptNoDevicesText;
    public Button DevicePromptRefreshButton;
    public Button DevicePromptSelectButton;
    public Button DevicePromptCancelButton;

    /// <summary>
    /// Keyed by AtomID. UpdateText appends the value to dialogue entries' labels.
    /// </summary>
    [NonSerialized] public Dictionary<string, string> SceneIntrosOutros = new Dictionary<string, string>();

    /// <summary>
    /// Runtime lists of atom entries, grouped under string keys.
    /// </summary>
    [NonSerialized] public Dictionary<string, List<AtomElementData>> TypeToAtomElements = new Dictionary<string, List<AtomElementData>>();

    /// <summary>
    /// Two caches, each mapping an int key to atom ID and then to that atom's records.
    /// AtomElementData.UpdateText scans both, treating the int keys as a gap-free 0-based range.
    /// </summary>
    [NonSerialized] public Dictionary<int, Dictionary<string, List<RecordData>>>[] AtomToRecordsCache = new Dictionary<int, Dictionary<string, List<RecordData>>>[2] { new Dictionary<int, Dictionary<string, List<RecordData>>>(), new Dictionary<int, Dictionary<string, List<RecordData>>>() };

    /// <summary>
    /// File paths collected for deletion. It is runtime-only, so it is not kept across
    /// serialization.
    /// </summary>
    [NonSerialized] public List<string> FilesToDeleteList = new List<string>();

    public ConfirmBox FirstRecordConfirmBox;
    public ConfirmBox ExitWithoutSaveConfirmBox;
    public ConfirmBox SaveConfirmBox;

    /// <summary>
    /// Runtime-only flag for whether any data has unsaved changes.
    /// </summary>
    [NonSerialized] private bool IsSomeDirty = false;

    /// <summary>
    /// Last screen size recorded, kept so that a later size can be compared against it.
    /// </summary>
    Vector2 PrevScreenSize = Vector2.zero;
}
