/*
 * Builds and fills a tabbed info panel for a selected character ("gentelman") or scene.
 * SetGentelman and SetScene each start by calling Clear to destroy the tabs from the previous
 * call. They then clone hidden template objects through AddTab and attach a click handler to each
 * tab. A handler switches which text fields are visible and fills them with rich-text markup,
 * reading game state at click time but using values captured when the tabs were built. Each
 * handler ends with UpdateTabButtonSelection, and each setup method finally invokes its first
 * tab's click so that tab is shown by default. Awake must run first so the templates are hidden
 * and the panel starts without the vulnerabilities block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectionInfo : MonoBehaviour
{
    /// <summary>
    /// Holds the tab buttons cloned by AddTab, in creation order; Clear destroys them and empties
    /// the list before each rebuild.
    /// </summary>
    [HideInInspector]
    public List<Button> TabButtons = new List<Button>();

    /// <summary>
    /// Template kept inactive after Awake and only briefly activated while being cloned, so clones
    /// start active while the template itself never shows.
    /// </summary>
    public GameObject TabButtonObjAsPrefab;
    public GameObject TabSeparatorObjAsPrefab;
    /// <summary>
    /// Shown only by the character Bio tab; every other handler and SetScene hide it.
    /// </summary>
    public RectTransform Vulnerabilities;
    public Text VulnerabilitiesText;
    /// <summary>
    /// InfoColOneText, InfoColTwoText and InfoColThreeText form a three-column layout used by the
    /// progress and stats tabs, while AdditionalInfoText is the single full-width body.
    /// </summary>
    public Text InfoColOneText;
    public Text InfoColTwoText;
    public Text InfoColThreeText;
    public Text AdditionalInfoText;
    public ScrollRect InfoScrollRect;
    public RectTransform RectTransform;

    /// <summary>
    /// Separators cloned between tabs; AddTab makes one fewer than the number of tabs.
    /// </summary>
    private List<GameObject> Separators = new List<GameObject>();

    /// <summary>
    /// Hides the vulnerability block and both templates so only their clones are ever visible;
    /// clones are parented next to the templates.
    /// </summary>
    private void Awake()
    {
        RectTransform = gameObject.GetComponent<RectTransform>();
        Vulnerabilities.gameObject.SetActive(false);
        TabButtonObjAsPrefab.SetActive(false);
        TabSeparatorObjAsPrefab.SetActive(false);
    }

    /// <summary>
    /// The truthiness checks use Unity's object test, so entries already destroyed elsewhere are
    /// skipped rather than destroyed twice.
    /// </summary>
    private void Clear()
    {
        for (int i = 0; i < Separators.Count; i++)
        {
            if (Separators[i])
            {
                Destroy(Separators[i]);
            }
        }
        // Destroy is deferred to the end of the frame, but the lists are emptied at once so the
        // new tabs built in the same call start from zero.
        Separators.Clear();
        for (int j = 0; j < TabButtons.Count; j++)
        {
            if (TabButtons[j])
            {
                Destroy(TabButtons[j].gameObject);
            }
        }
        TabButtons.Clear();
    }

    /// <summary>
    /// Returns the new button so the caller can attach its click handler; tabs are appended as last
    /// children of the template's parent, in call order.
    /// </summary>
    private Button AddTab(string tabName)
    {
        // Adding the separator before the button puts it between the previous tab and this one;
        // four tabs get three separators, a single tab gets none.
        if (TabButtons.Count > 0)
        {
            // The template is inactive, so it is switched on just for the copy, which would
            // otherwise be created inactive, then switched off again.
            TabSeparatorObjAsPrefab.gameObject.SetActive(true);
            var sep = Instantiate(TabSeparatorObjAsPrefab, TabSeparatorObjAsPrefab.transform.parent);
            TabSeparatorObjAsPrefab.gameObject.SetActive(false);
            Separators.Add(sep);
        }
        TabButtonObjAsPrefab.gameObject.SetActive(true);
        var btnObj = Instantiate(TabButtonObjAsPrefab, TabButtonObjAsPrefab.transform.parent);
        TabButtonObjAsPrefab.gameObject.SetActive(false);
        // The object name and the first child Text both take the tab label, which for most tabs is
        // a localized string.
        btnObj.name = tabName;
        var tabButton = btnObj.GetComponent<Button>();
        var btnText = tabButton.GetComponentInChildren<Text>();
        btnText.text = tabName;
        TabButtons.Add(tabButton);
        return tabButton;
    }

    /// <summary>
    /// Resets the info scroll view for a freshly chosen tab and marks only the chosen tab as
    /// selected.
    /// </summary>
    private void UpdateTabButtonSelection(Button selected)
    {
        (InfoScrollRect.content.transform as RectTransform).anchoredPosition = new Vector2((InfoScrollRect.content.transform as RectTransform).anchoredPosition.x, 0.0f);
        // Together with the anchored-position reset just above, this drops leftover scroll
        // momentum so a new tab does not open partway down or keep sliding.
        InfoScrollRect.velocity = Vector2.zero;
        // Forces layout and canvas updates now so the content size matches the text just assigned
        // by the handler in the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(InfoScrollRect.transform as RectTransform);
        Canvas.ForceUpdateCanvases();
        for (int i = 0; i < TabButtons.Count; i++)
        {
            // The exact type comparison means only buttons whose runtime type is GenericButton are
            // updated; plain Buttons and subclasses are left untouched.
            if (TabButtons[i] && TabButtons[i].GetType() == typeof(GenericButton))
            {
                (TabButtons[i] as GenericButton).SetIsSelected(TabButtons[i] == selected);
            }
        }
    }

    /// <summary>
    /// Builds four tabs (Bio, progress, career stats, online stats) for one character;
    /// gentelmanIsLeft picks which player's comeback data is used.
    /// </summary>
    public void SetGentelman(string gentelmanID, Google2u.GentelmenListRow gentelmanDesc, bool gentelmanIsLeft)
    {
        Clear();

        // Left maps to player 0 and right to player 1; this index selects CurrentPlayerComebacks
        // in the progress tab, after that player's comebacks are reset here.
        int playerIndex = gentelmanIsLeft? 0 : 1;
        AtomManager.Instance.ResetPlayerComebacks(playerIndex);
        
        var bioButton = AddTab("Bio");
        bioButton.onClick.AddListener(delegate{
            Vulnerabilities.gameObject.SetActive(true);
            VulnerabilitiesText.text = gentelmanDesc._VulnerabilityDesc;
            AdditionalInfoText.gameObject.SetActive(true);
            AdditionalInfoText.lineSpacing = 1.0f;
            AdditionalInfoText.text = gentelmanDesc._Bio;
            InfoColOneText.gameObject.SetActive(false);
            InfoColTwoText.gameObject.SetActive(false);
            InfoColThreeText.gameObject.SetActive(false);
            UpdateTabButtonSelection(bioButton);
        });

        // Progress and stats are looked up under builtinID. For a non-built-in id it becomes the
        // owned mod's _ModedCharacterNameID when that name is non-empty, otherwise it stays
        // gentelmanID.
        string builtinID = gentelmanID;
        if (GentelmenListManager.IsBuiltInGentelman(gentelmanID) == false)
        {
            var mod = WorkshopController.Instance.GetOwnedMod(gentelmanID);
            if (mod != null && mod._CharacterData != null && mod._CharacterData._ModedCharacterNameID.Length > 0)
            {
                builtinID = mod._CharacterData._ModedCharacterNameID;
            }
        }

        // Set for a non-built-in character whose mod is not owned or not playable; the progress
        // and stats tabs then show only a locked message.
        bool lockedMod = false;
        if (GentelmenListManager.IsBuiltInGentelman(gentelmanID) == false)
        {
            var mod = WorkshopController.Instance.GetOwnedMod(gentelmanID);
            if (mod == null || WorkshopController.Instance.IsGentelmanModPlayable(mod) == false)
            {
                lockedMod = true;
            }
        }

        var progressButton = AddTab(I2.Loc.ScriptLocalization.Get("Selection/PROGRESS"));
        progressButton.onClick.AddListener(delegate{
            Vulnerabilities.gameObject.SetActive(false);
            AdditionalInfoText.gameObject.SetActive(true);
            InfoColOneText.gameObject.SetActive(false);
            InfoColTwoText.gameObject.SetActive(false);
            InfoColThreeText.gameObject.SetActive(false);
            AdditionalInfoText.lineSpacing = 1.0f;

            // With an empty builtinID nothing is written, so AdditionalInfoText keeps whatever
            // text the previous tab left in it.
            if (builtinID.Length > 0)
            {
                var gentelman = GameState.Instance.Data.GetOrGreateGentelman(builtinID);
                if (lockedMod)
                {
                    AdditionalInfoText.gameObject.SetActive(true);
                    AdditionalInfoText.text = I2.Loc.ScriptLocalization.Get("Selection/MOD_BASE_CHARACTER_LOCKED");
                    InfoColOneText.gameObject.SetActive(false);
                    InfoColTwoText.gameObject.SetActive(false);
                    InfoColThreeText.gameObject.SetActive(false);
                }
                else if (gentelman != null)
                {
                    InfoColOneText.gameObject.SetActive(true);
                    InfoColTwoText.gameObject.SetActive(true);
                    InfoColThreeText.gameObject.SetActive(true);

                    // A stage counts as finished when it has at least one finished condition, and
                    // each condition counts as one parrot; stages with 3, 0 and 1 conditions give
                    // 2 stages and 4 parrots.
                    int unlockedParrots = 0;
                    int unlockedStages = 0;
                    foreach (var stage in gentelman.CampaignStageData)
                    {
                        if (stage.FinishedConditions.List.Count > 0)
                        {
                            unlockedStages++;
                        }
                        foreach (var x in stage.FinishedConditions.List)
                        {
                            unlockedParrots++;
                        }
                    }

                    string colon = "<color=#DD9D00FF>";
                    string colcls = "</color>";
                    string sizeonum = "<size=14>";
                    string sizez = "<size=10>";
                    string sizecls = "</size>";
                    string sizeJump = "\n" + "<size=10> </size>" + "\n";
                    string sizeA = "\n" + "<size=2> </size>";

                    // The parrot total is three per row of SingleMode, so 10 rows display as
                    // "/30", while stages use the plain row count, "/10".
                    InfoColOneText.text = I2.Loc.ScriptLocalization.Get("Selection/PARROTS_OWNED") + ":" + sizeJump + colon + sizeonum + unlockedParrots + sizecls + sizez + " /"
                        + (Google2u.SingleMode.Instance.rowNames.Length * 3) + sizecls + colcls + sizeA;

                    InfoColTwoText.text = I2.Loc.ScriptLocalization.Get("Selection/FINISHED_STAGES") + ":" + sizeJump
                        + colon + sizeonum + unlockedStages + sizecls + sizez + "/" + Google2u.SingleMode.Instance.rowNames.Length + sizecls + colcls + sizeA;

                    // The unlocked count sums this player's lists for every key of Comebacks, so
                    // each such key must exist in CurrentPlayerComebacks[playerIndex]. The total
                    // counts only comebacks restricted to this character, compared
                    // case-insensitively.
                    int totalUnlockedComebacks = 0;
                    int totalComebacks = 0;
                    foreach (var comk in AtomManager.Instance.Comebacks.Keys)
                    {
                        totalUnlockedComebacks += AtomManager.Instance.CurrentPlayerComebacks[playerIndex][comk].List.Count;
                        foreach (var c in AtomManager.Instance.Comebacks[comk].List)
                        {
                            if(c.IsGentelmanRestricted() && c.GentelmanRestricted.ToLower() == builtinID.ToLower())
                            {
                                totalComebacks += 1;
                            }
                        }
                    }
                    InfoColThreeText.text = I2.Loc.ScriptLocalization.Get("Selection/UNLOCKED_COMEBACKS") + ":" + sizeJump
                        + colon + sizeonum + totalUnlockedComebacks + sizecls + sizez + "/" + totalComebacks + sizecls + colcls + sizeA;

                    // Builds one section per strength type, 0 to ComebackTypesCount-1, each with a
                    // heading and a fixed number of numbered slots.
                    string st = string.Empty;
                    for (int t = 0; t < Atom.ComebackTypesCount; t++)
                    {
                        Atom.ComebackStrengthType type = (Atom.ComebackStrengthType)t;
                        if (t > 0)
                        {
                            st += "\n\n";
                        }
                        st += "<color=#DD9D00FF><size=12>";
                        switch (type)
                        {
                           case Atom.ComebackStrengthType.WEAK:
                                st += I2.Loc.ScriptLocalization.Get("Selection/WEAK_COMEBACKS") + ":";
                                break;
                            case Atom.ComebackStrengthType.MEDIOCRE:
                                st += I2.Loc.ScriptLocalization.Get("Selection/MEDIOCRE_COMEBACKS") + ":";
                                break;
                            case Atom.ComebackStrengthType.STRONG:
                                st += I2.Loc.ScriptLocalization.Get("Selection/STRONG_COMEBACKS") + ":";
                                break;
                            default:
                                st += type.ToString() + " comebacks:";
                                break;
                        }
                        st += "</size></color>";
                        int numbar = 1;
                        for (int i = 0; i < ComebackManager.Instance.RequiredOscars2StrangthValue.Count; i++)
                        {
                            if (AtomManager.Instance.CurrentPlayerComebacks[playerIndex].ContainsKey(type) && i < AtomManager.Instance.CurrentPlayerComebacks[playerIndex][type].List.Count)
                            {
                                string prefix = string.Empty;
                                st += "\n";
                                // FreshUnlockedComebacks is keyed by the slot index as a string
                                // and lists strength type numbers; a match prepends the localized
                                // new-comeback prefix to that line.
                                if (gentelman.FreshUnlockedComebacks.ContainsKey(i.ToString()) && gentelman.FreshUnlockedComebacks[i.ToString()].List.Contains(t))
                                {
                                    prefix = "<color=#DD9D00FF>" + I2.Loc.ScriptLocalization.Get("Selection/NEW_COMEBACK_PREFIX") + "</color>";
                                    st += "<color=#FFFFFFFF>";
                                }
                                else
                                {
                                    st += "<color=#FFFFFFFF>";
                                }
                                st += numbar + ". " + prefix + AtomManager.Instance.CurrentPlayerComebacks[playerIndex][type].List[i].Text + "</color>";
                            }
                            else
                            {
                                st += "\n<color=#888888FF>" + numbar + ". ???</color>";
                            }
                            numbar++;
                        }
                    }

                    // Clearing after the text is built means the new prefix appears only on the
                    // first progress view after an unlock. The selected wheel entry's new-unlock
                    // bar and frame are hidden at the same point.
                    if (gentelman.FreshUnlockedComebacks.Count > 0)
                    {
                        gentelman.FreshUnlockedComebacks.Clear();
                        if (SelectionWheeler.Instance.GetSelected().NewUnlockBar && SelectionWheeler.Instance.GetSelected().NewUnlockBar.GetActive())
                        {
                            SelectionWheeler.Instance.GetSelected().NewUnlockBar.SetActive(false);
                            if (SelectionWheeler.Instance.GetSelected().UnlockedFrame)
                            {
                                SelectionWheeler.Instance.GetSelected().UnlockedFrame.gameObject.SetActive(false);
                            }
                        }
                    }

                    AdditionalInfoText.text = st;
                }
                else
                {
                    // Reached when no gentelman record was returned for builtinID.
                    AdditionalInfoText.gameObject.SetActive(true);
                    AdditionalInfoText.text = I2.Loc.ScriptLocalization.Get("CampaignScreen/NO_PROGRESS");
                    InfoColOneText.gameObject.SetActive(false);
                    InfoColTwoText.gameObject.SetActive(false);
                    InfoColThreeText.gameObject.SetActive(false);
                }
            }
            UpdateTabButtonSelection(progressButton);
        });

        // Two statistic tabs share one handler; index 0 shows campaign totals and index 1 shows
        // online multiplayer totals.
        string[] tabNames = new string[] { I2.Loc.ScriptLocalization.Get("Selection/CAREER_STATS"), I2.Loc.ScriptLocalization.Get("Selection/ONLINE_STATS")};
        for (int i = 0; i < tabNames.Length; i++)
        {
            // Copies the loop variable, because a for loop shares one variable across iterations
            // and every handler would otherwise see the final value, 2.
            int index = i;
            var statButton = AddTab(tabNames[i]);
            statButton.onClick.AddListener(delegate{
                Vulnerabilities.gameObject.SetActive(false);
                AdditionalInfoText.gameObject.SetActive(false);
                InfoColOneText.gameObject.SetActive(true);
                InfoColTwoText.gameObject.SetActive(true);
                InfoColThreeText.gameObject.SetActive(false);

                if (lockedMod)
                {
                    AdditionalInfoText.gameObject.SetActive(true);
                    AdditionalInfoText.text = I2.Loc.ScriptLocalization.Get("Selection/MOD_BASE_CHARACTER_LOCKED");
                    InfoColOneText.gameObject.SetActive(false);
                    InfoColTwoText.gameObject.SetActive(false);
                    InfoColThreeText.gameObject.SetActive(false);
                }
                else if(builtinID.Length > 0 && GameState.Instance.Data.Gentelmans.ContainsKey(builtinID))
                {
                    // Slot 1 is the stored online stats dictionary; slot 0 is rebuilt on every
                    // click from the campaign stages below.
                    var stats = new GameState.GameData.DictionaryScene2GameStatsData[] {
                        null,
                        GameState.Instance.Data.Gentelmans[builtinID].OnlineMultiStats
                    };
                    if (GameState.Instance.Data.Gentelmans.ContainsKey(builtinID))
                    {
                        stats[0] = new GameState.GameData.DictionaryScene2GameStatsData();
                        foreach (GameState.GameData.StageData stStats in GameState.Instance.Data.Gentelmans[builtinID].CampaignStageData)
                        {
                            // Keys are the running count, so stages get "0", "1", "2" and so on,
                            // one entry per stage even if stats repeat.
                            stats[0].Add(stats[0].Count.ToString(), stStats.StageStats);
                        }
                    }

                    if (GameSettings.Instance.ShowOtherLogs) Debug.Log("Display Tab: " + index);
                    // An empty or null dictionary for the chosen tab falls through to the
                    // no-statistics message instead of showing zeros.
                    if (GameState.Instance.Data.Gentelmans.ContainsKey(builtinID) && stats[index] != null && stats[index].Count > 0)
                    {
                        string cs = string.Empty;
                        // Sums counters over all entries, takes the maximum for the longest time
                        // and best score, and takes a minimum that ignores non-positive times for
                        // the shortest.
                        GameState.GameData.GameStatsData fullStats = new GameState.GameData.GameStatsData();
                        foreach (var s in stats[index].Keys)
                        {
                            GameState.GameData.GameStatsData stat = stats[index][s];
                            fullStats.TotalPlays += stat.TotalPlays;
                            fullStats.TotalWins += stat.TotalWins;
                            fullStats.TotalLost += stat.TotalLost;
                            fullStats.TotalCliffhangers += stat.TotalCliffhangers;
                            fullStats.TotalTimeInGame += stat.TotalTimeInGame;

                            //min
                            if (fullStats.ShortestTimeInFinishedGame <= 0.0f)
                            {
                                // Zero or less means no recorded finish; with per-entry values 0,
                                // 95, 80, 0 the result goes 0, then 95, then 80, and the final 0
                                // is skipped.
                                fullStats.ShortestTimeInFinishedGame = stat.ShortestTimeInFinishedGame;
                            }
                            else if(stat.ShortestTimeInFinishedGame > 0.0f)
                            {
                                fullStats.ShortestTimeInFinishedGame = Mathf.Min(fullStats.ShortestTimeInFinishedGame, stat.ShortestTimeInFinishedGame);
                            }
                            fullStats.LongestTimeInFinishedGame = Mathf.Max(fullStats.LongestTimeInFinishedGame, stat.LongestTimeInFinishedGame);
                            fullStats.BestInsultScore = Mathf.Max(fullStats.BestInsultScore, stat.BestInsultScore);
                            fullStats.TotalCombos += stat.TotalCombos;
                            fullStats.TotalComebacksUsed += stat.TotalComebacksUsed;
                        }

                        string colon = "<color=#DD9D00FF>";
                        string colVal = "<color=#FFFFFFFF>";
                        string colcls = "</color>";
                        string sizeJump = "\n" + "<size=10> </size>";
                        string sizeA = "\n" + "<size=12> </size>";
                        string sizeonum = "\n" + "<size=14>" + colon;
                        string sizecls = colcls + "</size>";
                        cs += colVal + I2.Loc.ScriptLocalization.Get("Selection/TOTAL_PLAYS") + ":" + colcls + sizeJump
                            + sizeonum + fullStats.TotalPlays + sizecls + sizeA;
                        cs += "\n" + colVal + I2.Loc.ScriptLocalization.Get("Selection/TOTAL_WINS") + ":" + colcls + sizeJump
                            + sizeonum + fullStats.TotalWins + sizecls + sizeA;
                        cs += "\n" + colVal + I2.Loc.ScriptLocalization.Get("Selection/TOTAL_LOST") + ":" + colcls + sizeJump
                            + sizeonum + fullStats.TotalLost + sizecls + sizeA;
                        cs += "\n" + colVal + I2.Loc.ScriptLocalization.Get("Selection/TOTAL_CLIFFHANGERS") + ":" + colcls + sizeJump
                            + sizeonum + fullStats.TotalCliffhangers + sizecls + sizeA;

                        {
                            // Splits seconds into minutes and seconds without capping minutes;
                            // 3725 seconds gives 62 and 5, shown as "62:05".
                            int min = Mathf.FloorToInt(fullStats.TotalTimeInGame / 60.0f);
                            int s = Mathf.FloorToInt(fullStats.TotalTimeInGame - min * 60.0f);
                            cs += "\n" + colVal + I2.Loc.ScriptLocalization.Get("Selection/TOTAL_TIME_IN_GAME") + ":" + colcls + sizeJump
                                + sizeonum + string.Format("{0:00}:{1:00}", min, s) + sizecls + sizeA;
                        
                            // The first five values fill column one; cs is then restarted below so
                            // the remaining values fill column two.
                            InfoColOneText.lineSpacing = InfoColTwoText.lineSpacing;
                            InfoColOneText.text = cs;
                        }

                        {
                            int min = Mathf.FloorToInt(fullStats.ShortestTimeInFinishedGame / 60.0f);
                            int s = Mathf.FloorToInt(fullStats.ShortestTimeInFinishedGame - min * 60.0f);
                            cs = colVal + I2.Loc.ScriptLocalization.Get("Selection/SHORTEST_TIME_IN_FINISHED_GAME") + ":" + colcls + sizeJump
                                + sizeonum + string.Format("{0:00}:{1:00}", min, s) + sizecls + sizeA;
                        }
                        {
                            int min = Mathf.FloorToInt(fullStats.LongestTimeInFinishedGame / 60.0f);
                            int s = Mathf.FloorToInt(fullStats.LongestTimeInFinishedGame - min * 60.0f);
                            cs += "\n" + colVal + I2.Loc.ScriptLocalization.Get("Selection/LONGEST_TIME_IN_FINISHED_GAME") + ":" + colcls + sizeJump
                                + sizeonum + string.Format("{0:00}:{1:00}", min, s) + sizecls + sizeA;
                        }
                        cs += "\n" + colVal + I2.Loc.ScriptLocalization.Get("Selection/BEST_INSULT_SCORE") + ":" + colcls + sizeJump
                            + sizeonum + fullStats.BestInsultScore + sizecls + sizeA;
                        cs += "\n" + colVal + I2.Loc.ScriptLocalization.Get("Selection/TOTAL_COMBOS") + ":" + colcls + sizeJump
                            + sizeonum + fullStats.TotalCombos + sizecls + sizeA;
                        cs += "\n" + colVal + I2.Loc.ScriptLocalization.Get("Selection/TOTAL_COMEBACKS_USED") + ":" + colcls + sizeJump
                            + sizeonum + fullStats.TotalComebacksUsed + sizecls + sizeA;

                        InfoColTwoText.text = cs;
                    }
                    else
                    {
                        // Same fallback as the outer else, used when the character exists but the
                        // chosen stats set is empty.
                        AdditionalInfoText.gameObject.SetActive(true);
                        AdditionalInfoText.lineSpacing = 1.0f;
                        AdditionalInfoText.text = I2.Loc.ScriptLocalization.Get("CampaignScreen/NO_STATISTICS");
                        InfoColOneText.gameObject.SetActive(false);
                        InfoColTwoText.gameObject.SetActive(false);
                    }
                }
                else
                {
                    AdditionalInfoText.gameObject.SetActive(true);
                    AdditionalInfoText.lineSpacing = 1.0f;
                    AdditionalInfoText.text = I2.Loc.ScriptLocalization.Get("CampaignScreen/NO_STATISTICS");
                    InfoColOneText.gameObject.SetActive(false);
                    InfoColTwoText.gameObject.SetActive(false);
                }

                UpdateTabButtonSelection(statButton);
            });
        }

        (InfoScrollRect.content.transform as RectTransform).anchoredPosition = new Vector2((InfoScrollRect.content.transform as RectTransform).anchoredPosition.x, 0.0f);

        // Listeners are attached only to freshly cloned buttons, so each fires once; clicking Bio
        // here shows it as the default tab.
        bioButton.onClick.Invoke();
    }

    /// <summary>
    /// Builds a single info tab for a scene, so no separator is created, and shows it immediately.
    /// </summary>
    public void SetScene(Google2u.SceneListRow sceneDesc)
    {
        Clear();
        // The scene handler never touches the vulnerability block, so it is hidden once here.
        Vulnerabilities.gameObject.SetActive(false);

        var InfoButton = AddTab(I2.Loc.ScriptLocalization.Get("Selection/SCENE_INFO"));
        InfoButton.onClick.AddListener(delegate{
            AdditionalInfoText.gameObject.SetActive(true);
            AdditionalInfoText.lineSpacing = 1.0f;
            AdditionalInfoText.text = sceneDesc._Info;
            InfoColOneText.gameObject.SetActive(false);
            InfoColTwoText.gameObject.SetActive(false);
            InfoColThreeText.gameObject.SetActive(false);
            UpdateTabButtonSelection(InfoButton);
        });

        InfoButton.onClick.Invoke();
    }
}
