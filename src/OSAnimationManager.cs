/*
 * Loads sprite animation schemes from JSON resources, cuts each character's spritesheet into frame
 * sprites, and caches clips, portrait and shadow per spritesheet path. It then steps every
 * registered animator once per frame. The lazily created singleton parses all scheme descriptions
 * first. LoadAnimator, reached from CreateAnimator, ResetupAnimator, GetPortrait or
 * LoadAllAnimators, builds the per-path cache on first use. When atlas regeneration is on, frames
 * are trimmed and packed into shared 1024-pixel atlas pages kept in GentelmenListManager, and the
 * source texture is released. A menu backup of the caches can be snapshotted and restored, and
 * LateUpdate steps the linked list of animators unless paused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class OSAnimationManager : MonoBehaviour
{

    /// <summary>
    /// Fallback frames per second for a scheme whose JSON has no framerate. A clip without its own
    /// framerate inherits the scheme value, so a clip with neither plays at 4.
    /// </summary>
    public static int DefaultFrameRate = 4;

    /// <summary>
    /// Backing field for the lazily built singleton. IsInstance checks it without triggering
    /// creation, unlike the Instance getter.
    /// </summary>
    static OSAnimationManager _Instance = null;

    /// <summary>
    /// Animators stepped in LateUpdate. Callers own each LinkedListNode and pass it to
    /// AddSpriteAnimator and RemoveSpriteAnimator.
    /// </summary>
    LinkedList<OSAnimator> AllSpriteAnimators = new LinkedList<OSAnimator>();
    static bool WasQuit = false;

    /// <summary>
    /// Parsed scheme descriptions keyed by the JSON name field. LoadAnimator looks schemes up here,
    /// so an unknown scheme name throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, AnimationSetDesc> AnimationsDesc = new Dictionary<string, AnimationSetDesc>();

    /// <summary>
    /// Live caches keyed by spritesheet path: a clip table by clip name, plus one portrait and one
    /// shadow sprite per path. LoadAnimator writes all three together, and the readers in this
    /// class index all three by the same path.
    /// </summary>
    Dictionary<string, Dictionary<string, OSAnimationClip>> CachedClips = new Dictionary<string, Dictionary<string, OSAnimationClip>>();
    Dictionary<string, Sprite> CachedPortraits = new Dictionary<string, Sprite>();
    Dictionary<string, Sprite> CachedShadows = new Dictionary<string, Sprite>();

    bool Paused;


    /// <summary>
    /// Snapshots of the three live caches, taken by CreateCacheInMenuBackup and copied back by
    /// SetCacheFromInGameBackup. They hold the same clip and sprite objects, not copies, and Reset
    /// leaves them untouched.
    /// </summary>
    Dictionary<string, Dictionary<string, OSAnimationClip>> CachedClipsInMenuBackup = new Dictionary<string, Dictionary<string, OSAnimationClip>>();
    Dictionary<string, Sprite> CachedPortraitsInMenuBackup = new Dictionary<string, Sprite>();
    Dictionary<string, Sprite> CachedShadowsInMenuBackup = new Dictionary<string, Sprite>();

    public static bool IsInstance () {
        return _Instance != null;
    }
    public static OSAnimationManager Instance
    {
        get
        {
            // First access builds the manager: a new GameObject carries the component, and every
            // TextAsset under Resources/JSON/Animations is parsed before the instance is returned.
            // Scheme lookups therefore work from the first call on.
            if (_Instance == null)
            {
                // Create game object and attach controller to it
                var go = new GameObject();
                go.name = "OSAnimationManager";
                _Instance = go.AddComponent<OSAnimationManager>();

                // Keeps the manager and its caches alive across scene loads. Awake runs when the
                // component is added and clears WasQuit.
                DontDestroyOnLoad(_Instance);

                TextAsset[] textAssets = Resources.LoadAll<TextAsset>("JSON/Animations");

                _Instance.ReadAnimationDescription(textAssets);

                if (GameSettings.Instance.ShowOtherLogs) Debug.Log("Reading animations done");
            }

            return _Instance;
        }
    }

    
    /// <summary>
    /// Preloads the caches for every gentleman row that exists and is available in the game. A row
    /// is skipped when its spritesheet path is empty or already cached, so repeated calls load only
    /// new paths. The row's offsets are carried into the frame rectangles.
    /// </summary>
    public void LoadAllAnimators()
    {
        if (GameSettings.Instance.ShowOtherLogs) Debug.Log("LoadAllAnimators()");
        List<Google2u.GentelmenListRow> entryMasterList = GentelmenListManager.GetGentelmanList(false, false);
        int numberOfEntries = entryMasterList.Count;
        
        for (int entryIndex = 0; entryIndex < numberOfEntries; entryIndex++)
        {
            Google2u.GentelmenListRow gentelmanDesc = GentelmenListManager.GetGentelmanDescByIndex(entryIndex);
            if (gentelmanDesc != null && GentelmenListManager.IsGentelmanAvailableInGame(gentelmanDesc)) {
                GentelmanSpritesheet spritesheet = new GentelmanSpritesheet(gentelmanDesc._Spritesheet, gentelmanDesc._SpritesheetOffsetX, gentelmanDesc._SpritesheetOffsetY);
                if (spritesheet != null && spritesheet.Path.Length > 0 && !Instance.GetCachedClips().ContainsKey(spritesheet.Path))
                {
                    if (GameSettings.Instance.ShowOtherLogs) Debug.Log("LoadAnimator: "+gentelmanDesc._Name);
                    Instance.LoadAnimator(gentelmanDesc._AnimationScheme, spritesheet);
                }
            }
        }
    }

    /// <summary>
    /// Parses each TextAsset as one scheme. A later file with the same name replaces the earlier
    /// one in AnimationsDesc.
    /// </summary>
    public void ReadAnimationDescription(TextAsset[] files)
    {
        foreach (TextAsset textAsset in files)
        {
            if (GameSettings.Instance.ShowOtherLogs) Debug.Log("ReadAnimationDescription "+textAsset.name);
            ReadAnimationDescription(textAsset.text);
        }
    }

    /// <summary>
    /// Builds one AnimationSetDesc from a scheme's JSON: grid geometry, frame rate, portrait and
    /// shadow rectangles in pixels measured from the sheet's top-left, and the clip list. A
    /// repeated clip name overwrites the earlier clip. A repeated frame in events or randomframes
    /// makes Dictionary.Add throw ArgumentException.
    /// </summary>
    void ReadAnimationDescription(string filetext)
    {
        JSONObject json = new JSONObject(filetext);


        AnimationSetDesc animationSet = new AnimationSetDesc();
        animationSet.Name = json.GetField("name").str;
        var start = json.GetField("start");
        animationSet.StartXCoord = (int)start.GetField("x").i;
        animationSet.StartYCoord = (int)start.GetField("y").i;
        var frameSize = json.GetField("framesize");
        animationSet.FramesizeWidth = (int)frameSize.GetField("width").i;
        animationSet.FramesizeHeight = (int)frameSize.GetField("height").i;
        var frameGrid = json.GetField("framegrid");
        animationSet.FrameGridX = (int)frameGrid.GetField("x").i;
        animationSet.FrameGridY = (int)frameGrid.GetField("y").i;
        if (json.HasField("framerate"))
        {
            animationSet.DefaultFrameRate = json.GetField("framerate").f;
        } else {
            animationSet.DefaultFrameRate = DefaultFrameRate;
        }
        var portrait = json.GetField("portrait");
        animationSet.Portrait = new SpecialElement((int)portrait.GetField("x").i, (int)portrait.GetField("y").i, (int)portrait.GetField("width").i, (int)portrait.GetField("height").i);
        var shadow = json.GetField("shadow");
        animationSet.Shadow = new SpecialElement((int)shadow.GetField("x").i, (int)shadow.GetField("y").i, (int)shadow.GetField("width").i, (int)shadow.GetField("height").i);

        // go through all animations
        JSONObject animations = json.GetField("animations");
        animationSet.Animations = new Dictionary<string, AnimationClipDesc>();
        foreach (JSONObject jsonClip in animations.list)
        {
            AnimationClipDesc clip = new AnimationClipDesc();
            clip.Name = jsonClip.GetField("name").str;
            if (jsonClip.HasField("framerate"))
            {
                clip.FrameRate = jsonClip.GetField("framerate").f;
            }
            else
            {
                clip.FrameRate = animationSet.DefaultFrameRate;
            }
            
            clip.FrameSequence = new List<int>();
            JSONObject frameSequence = jsonClip.GetField("framesequence");
            // Entries are grid indices counted row by row from the top-left cell, as decoded by
            // GetXCoord and GetYCoord. The same index may appear many times in one sequence.
            foreach (JSONObject frameIndex in frameSequence.list)
            {
                clip.FrameSequence.Add((int)frameIndex.i);
            }

            if (jsonClip.HasField("events"))
            {
                clip.Events = new Dictionary<int, string>();
                JSONObject events = jsonClip.GetField("events");
                foreach (JSONObject clipEvent in events.list)
                {
                    clip.Events.Add((int)clipEvent.GetField("frame").i, clipEvent.GetField("invoke").str);
                }
            }

            if (jsonClip.HasField("randomframes"))
            {
                clip.RandomFrames = new Dictionary<int, RandomFrameDesc>();
                JSONObject randomFrames = jsonClip.GetField("randomframes");
                foreach (JSONObject randomFrame in randomFrames.list)
                {
                    // Keyed by the clip's frame value. Replaceby is a grid index, which
                    // LoadAnimator resolves through allFrames, and chance is passed to
                    // RandomFrameDesc unchanged.
                    clip.RandomFrames.Add((int)randomFrame.GetField("frame").i, new RandomFrameDesc((int)randomFrame.GetField("replaceby").i, (int)randomFrame.GetField("chance").i));
                }
            }
            
            animationSet.Animations[clip.Name] = clip;
        }

        AnimationsDesc[animationSet.Name] = animationSet;
    }

    /// <summary>
    /// Points an existing animator at the cached clip table, portrait and shadow for the path,
    /// loading them first if absent. The animator receives the shared dictionary itself, so every
    /// animator on one path uses the same clip objects.
    /// </summary>
    public void ResetupAnimator(OSAnimator animator, string scheme, GentelmanSpritesheet spritesheet)
    {
        if (!CachedClips.ContainsKey(spritesheet.Path))
        {
            LoadAnimator(scheme, spritesheet);
        }
        animator.Clips = CachedClips[spritesheet.Path];
        animator.Portrait = CachedPortraits[spritesheet.Path];
        animator.Shadow = CachedShadows[spritesheet.Path];
    }

    /// <summary>
    /// Does the same lookup as ResetupAnimator, but on a fresh OSAnimator. CachedPortraits and
    /// CachedShadows must hold the path as well, which LoadAnimator's normal path ensures by
    /// writing all three caches at its end.
    /// </summary>
    public OSAnimator CreateAnimator(string scheme, GentelmanSpritesheet spritesheet)
    {
        OSAnimator animator = new OSAnimator();
        if (!CachedClips.ContainsKey(spritesheet.Path))
        {
            LoadAnimator(scheme, spritesheet);
        }
        animator.Clips = CachedClips[spritesheet.Path];
        animator.Portrait = CachedPortraits[spritesheet.Path];
        animator.Shadow = CachedShadows[spritesheet.Path];
        return animator;
    }

    /// <summary>
    /// Supplies the next atlas page for sprite packing. Outside a scene and outside workshop mode,
    /// when the menu backup holds more pages than are now in use, the backup page at the next index
    /// is reused instead of allocating. Otherwise a 1024 by 1024 ARGB32 texture is created. The
    /// page is appended to AllGentelmenAtlasTextures and the last-placement rectangle is reset so
    /// packing restarts on it.
    /// </summary>
    Texture2D CreateNewAtlasTextureForAllGentelmen () {
        Texture2D resultTexture = null;
        if (!WorkshopController.Instance.LastReloadModsWasOnlyForCurrentGame && !WorkshopController.Instance.enabled && GentelmenListManager.AllGentelmenAtlasTexturesInMenuBackup.Count > 0 && !SceneController.Instance && GentelmenListManager.AllGentelmenAtlasTexturesInMenuBackup.Count > GentelmenListManager.AllGentelmenAtlasTextures.Count)
            resultTexture = GentelmenListManager.GetGentelmenAtlasTexturesInMenuBackup(GentelmenListManager.AllGentelmenAtlasTextures.Count);
        
        if (resultTexture == null) {
            int texSize = 1024;
            resultTexture = new Texture2D(texSize, texSize, TextureFormat.ARGB32, false);
            resultTexture.name = "AllGentelmenAtlasTexture" + GentelmenListManager.AllGentelmenAtlasTextures.Count;
            // Every pixel is cleared to transparent so the margins between packed sprites show
            // nothing. Point filtering avoids blending a sprite's pixels with those of its
            // neighbours when sampled.
            Color emptyColor = new Color(0, 0, 0, 0);
            for (int y = 0; y < texSize; y++)
                for (int x = 0; x < texSize; x++)
                    resultTexture.SetPixel(x, y, emptyColor);
            resultTexture.filterMode = FilterMode.Point;
            resultTexture.wrapMode = TextureWrapMode.Clamp;
            resultTexture.Apply();
        }
        GentelmenListManager.AllGentelmenAtlasTextures.Add(resultTexture);
        GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect = Rect.zero;
        return resultTexture;
    }


    /// <summary>
    /// Writes the texture as a PNG under Application.dataPath with the given file name, replacing
    /// any existing file.
    /// </summary>
    void SaveTextureToFile (Texture2D texture, string fileName) {
        // Encode texture into PNG
        byte[] bytes = texture.EncodeToPNG();
        FileStream fs = File.Open(Application.dataPath + "/" + fileName, FileMode.Create);
        BinaryWriter binaryWriter = new BinaryWriter(fs);
        binaryWriter.Write(bytes);
        fs.Close();
    }

    /// <summary>
    /// Copies one frame out of its source texture, trims it and packs it into the current atlas
    /// page, returning a sprite over the packed area or null. Work is done only during the loading
    /// scene, while one of the listed scene or workshop controllers exists, or for the portrait,
    /// shadow, idle, select and hitcritical clips. Otherwise null tells the caller to keep the grid
    /// sprite. A failed pixel read, such as from a texture not marked readable, is logged and also
    /// yields null.
    /// </summary>
    Sprite TryCreateNewSpriteForAllGentelmenAtlasTexture (string clipName, Sprite originalSprite) {
        Sprite resultSprite = null;

        if (GameSettings.Instance.DuringLoadingScene || SceneController.Instance || WorkshopEditorController.Instance || WorkshopSelectionController.Instance || SteamWorkshopButtonPanel.SteamWorkshopButtonPanelInstance || clipName == "GentelmanPortraitSprite" || clipName == "GentelmanShadowSprite" || clipName == "idle" || clipName == "select" || clipName == "hitcritical") {
            Texture2D resultTexture = null;
            Color[] colors = null;
            Rect originalRect = Rect.zero;
            try {
                originalRect = originalSprite.rect;
                colors = originalSprite.texture.GetPixels((int)originalRect.position.x, (int)originalRect.position.y, (int)originalRect.width, (int)originalRect.height);
            } catch (System.Exception e) {
                Debug.LogError(e);
                return null;
            }
            int origFrameSizeX = (int)originalRect.width;
            int resultFrameSizeX = origFrameSizeX;
            int resultFrameSizeY = (int)originalRect.height;

            // remove empty pixels of the sprite as rectangle
            int minTopBorder = resultFrameSizeY - 1;
            bool topBorderIsRigth = true;
            int minLeftBorder = resultFrameSizeX - 1;
            int maxRightBorder = 0;
            for (int y = resultFrameSizeY - 1; y >= 0; y--)
            {
                int alphaCount = 0;
                for (int x = 0; x < resultFrameSizeX; x++)
                {
                    int i = x + y * resultFrameSizeX;
                    if (colors[i].a == 0)
                        alphaCount++;
                    else
                    {
                        if (x < minLeftBorder)
                            minLeftBorder = x;
                        if (x > maxRightBorder)
                            maxRightBorder = x;
                    }
                }
                if (topBorderIsRigth)
                {
                    if (alphaCount >= resultFrameSizeX)
                        minTopBorder--;
                    else
                        topBorderIsRigth = false;
                }
            }
            // A frame with no visible pixel, or with visible pixels in a single column, falls back
            // to a two-pixel-wide strip at the centre. With width 64 the bounds become 31 and 32.
            // Such a frame is logged as empty.
            if (topBorderIsRigth || maxRightBorder <= minLeftBorder)
            {
                minLeftBorder = resultFrameSizeX / 2 - 1;
                maxRightBorder = minLeftBorder + 1;
                Debug.LogError("clipName: " + clipName + " is empty sprite!");
            }

            // Left and right are trimmed by the same amount, the smaller of the two margins, so
            // the content keeps its horizontal centre relative to the pivot. Example: width 64
            // with content in columns 10 to 40 gives margins 10 and 23. Both become 10, so columns
            // 10 to 53 are kept, 44 pixels wide.
            int tempLeftBorderFix = resultFrameSizeX - 1 - maxRightBorder;
            minLeftBorder = tempLeftBorderFix = Mathf.Max(Mathf.Min(minLeftBorder, tempLeftBorderFix), 0);
            maxRightBorder = resultFrameSizeX - 1 - tempLeftBorderFix; //add to limit for text animations minimum with 1 frame without outlines

            // For an all-transparent frame the top scan ends at -1, and clamping keeps at least
            // one row.
            minTopBorder = Mathf.Max(minTopBorder, 0); //need to be always not borders

            resultFrameSizeX = maxRightBorder + 1 - minLeftBorder;
            resultFrameSizeY = minTopBorder + 1;

            Color[] resultColors = new Color[resultFrameSizeX * resultFrameSizeY];

            int resultArrayIndex = 0;
            // Copies the kept block row by row from the bottom, indexing the source with the
            // untrimmed width.
            for (int y = 0; y <= minTopBorder; y++)
                for (int x = minLeftBorder; x <= maxRightBorder; x++)
                {
                    int i = x + y * origFrameSizeX;
                    resultColors[resultArrayIndex] = colors[i];
                    resultArrayIndex++;
                }

            // add offset of the sprite as rectangle texture region begin
            float atlasMargin = 2;
            bool addToNormalFrame = GentelmenListManager.AllGentelmenAtlasTextures.Count > 0 &&
                GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect.xMax + atlasMargin + resultFrameSizeX < GentelmenListManager.AllGentelmenAtlasTextures[0].width;
            bool addToNewRow = addToNormalFrame && GentelmenListManager.AllGentelmenAtlasTextures.Count > 0 &&
                GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect.position.y + atlasMargin + resultFrameSizeY < GentelmenListManager.AllGentelmenAtlasTextures[0].height;
            bool addToNewFrame = GentelmenListManager.AllGentelmenAtlasTextures.Count > 0 &&
                GentelmenListManager.AllGentelmenAtlasTextureLastMaxTop + atlasMargin + resultFrameSizeY < GentelmenListManager.AllGentelmenAtlasTextures[0].height;
            if (addToNewRow)
            {
                resultTexture = GentelmenListManager.AllGentelmenAtlasTextures[GentelmenListManager.AllGentelmenAtlasTextures.Count - 1];
                GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect = new Rect(GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect.xMax + atlasMargin, GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect.position.y, resultFrameSizeX, resultFrameSizeY);
                GentelmenListManager.AllGentelmenAtlasTextureLastMaxTop = Mathf.Max(GentelmenListManager.AllGentelmenAtlasTextureLastMaxTop, GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect.position.y + resultFrameSizeY);
            } else if (addToNewFrame)
            {
                resultTexture = GentelmenListManager.AllGentelmenAtlasTextures[GentelmenListManager.AllGentelmenAtlasTextures.Count - 1];
                GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect = new Rect(atlasMargin, GentelmenListManager.AllGentelmenAtlasTextureLastMaxTop + atlasMargin, resultFrameSizeX, resultFrameSizeY);
                GentelmenListManager.AllGentelmenAtlasTextureLastMaxTop = Mathf.Max(GentelmenListManager.AllGentelmenAtlasTextureLastMaxTop, GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect.position.y + resultFrameSizeY);
            }
            else
            {
                resultTexture = CreateNewAtlasTextureForAllGentelmen();
                GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect = new Rect(atlasMargin, atlasMargin, resultFrameSizeX, resultFrameSizeY);
                GentelmenListManager.AllGentelmenAtlasTextureLastMaxTop = GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect.position.y + resultFrameSizeY;
            }

            // Pixels are written at the chosen rectangle and uploaded. The sprite spans that
            // rectangle with a bottom-centre pivot at 50 pixels per unit, matching the grid
            // sprites it replaces.
            resultTexture.SetPixels((int)GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect.x, (int)GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect.y, (int)GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect.width, (int)GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect.height, resultColors);
            resultTexture.Apply();

            resultSprite = Sprite.Create(resultTexture, GentelmenListManager.AllGentelmenAtlasTextureLastFrameRect, new Vector2(0.5f, 0), 50f, 0, SpriteMeshType.FullRect);


            // For pages created here the name contains AllGentelmenAtlasTexture. LoadAnimator
            // checks for that text to avoid packing a cell twice.
            resultSprite.name = resultTexture.name + "_" + originalSprite.texture.name + "_" + originalSprite.name;
        }
        return resultSprite;
    }


    /// <summary>
    /// Builds and caches the clips, portrait and shadow for one spritesheet path using the named
    /// scheme. The sheet texture is cut into one sprite per grid cell, and clips pick cells by
    /// index. With RegenerateAtlas on, each used cell is moved into the shared atlas and the source
    /// texture is released. A path already cached returns at once. The exception is a .png path
    /// while the workshop editor exists, which is reloaded and overwrites its entry.
    /// </summary>
    public void LoadAnimator(string scheme, GentelmanSpritesheet spritesheet)
    {
        bool isTempWorkshopGentelman = WorkshopEditorController.Instance && spritesheet.Path.ToLower().Contains(".png");

        if (!isTempWorkshopGentelman && CachedClips.ContainsKey(spritesheet.Path)) {
            return;
        }

        bool textureRectRegionChangerIsActive = true;
        // Atlas packing is wanted when the workshop controller asks for it and the code runs in a
        // scene, during loading, or outside the workshop screens. It is turned off again when
        // workshop mode is enabled and packing is limited to mobile.
        bool RegenerateAtlas = WorkshopController.Instance.RegenerateAtlas && (SceneController.Instance || GameSettings.Instance.DuringLoadingScene || (!GameSettings.Instance.DuringLoadingScene && !WorkshopSelectionController.Instance && !WorkshopEditorController.Instance));
        if (RegenerateAtlas && WorkshopController.Instance.enabled && WorkshopController.Instance.RegenerateGentelmanAtlasOnlyOnMobile)
            RegenerateAtlas = false;

        AnimationSetDesc animationSet = AnimationsDesc[scheme];

        Sprite[] allFrames = new Sprite[animationSet.FrameGridX * animationSet.FrameGridY];

        Dictionary<string, OSAnimationClip> animations = new Dictionary<string, OSAnimationClip>();

        Texture2D texture2d = null;

        // With packing on, outside workshop mode and outside loading, an existing menu backup is
        // restored instead of loading any texture. Nothing is written to the caches for this path
        // here.
        if (RegenerateAtlas && !WorkshopController.Instance.enabled && GentelmenListManager.AllGentelmenAtlasTexturesInMenuBackup.Count > 0 && !GameSettings.Instance.DuringLoadingScene) {
            Debug.Log("don't LoadGentelmanTexture");
            SetCacheFromInGameBackup();
            return;
        }

        texture2d = GentelmenListManager.LoadGentelmanTexture(spritesheet.Path, isTempWorkshopGentelman, true);

        // Makes one sprite per grid cell, named scheme_index, with cells numbered row by row from
        // the top-left. Example with 8 columns of 64 by 64 on a 1024-high sheet and zero offsets:
        // frame 10 is column 2, row 1, so its rectangle starts at x 128, y 1024 - 128 = 896.
        for (Int32 frame = 0; frame < animationSet.FrameGridX * animationSet.FrameGridY; frame++)
        {
            Sprite sprite = Sprite.Create(texture2d, new Rect(
                animationSet.GetXCoord(frame, spritesheet.OffsetX),
                animationSet.GetYCoord(frame, spritesheet.OffsetY, texture2d.height),
                animationSet.FramesizeWidth, 
                animationSet.FramesizeHeight
            ), new Vector2(0.5f, 0), 50f, 0, SpriteMeshType.FullRect);
            sprite.name = animationSet.Name + "_" + frame;
            allFrames[frame] = sprite;
        }

        foreach (KeyValuePair<string, AnimationClipDesc> entry in animationSet.Animations)
        {
            AnimationClipDesc clipDesc = entry.Value;

            OSAnimationClip clip = new OSAnimationClip(clipDesc.Name, clipDesc.FrameRate);

            clip.Frames = new Sprite[clipDesc.FrameSequence.Count];
            for (int i = 0; i < clipDesc.FrameSequence.Count; i++)
            {
                if (textureRectRegionChangerIsActive) {
                    // Replacing the allFrames entry means later clips and random frames using the
                    // same cell get the packed sprite. The name check stops that sprite from being
                    // packed again. The grid sprite is destroyed only when a replacement exists.
                    if (RegenerateAtlas && !allFrames[clipDesc.FrameSequence[i]].name.Contains("AllGentelmenAtlasTexture"))
                    {
                        Sprite newSprite = TryCreateNewSpriteForAllGentelmenAtlasTexture(clipDesc.Name, allFrames[clipDesc.FrameSequence[i]]);
                        if (newSprite != null)
                        {
                            DestroyImmediate(allFrames[clipDesc.FrameSequence[i]]);
                            allFrames[clipDesc.FrameSequence[i]] = newSprite;
                        }
                    }
                }
                clip.Frames[i] = allFrames[clipDesc.FrameSequence[i]];
            }

            if (clipDesc.Events != null) {
                clip.ToInvoke.Merge(clipDesc.Events);
            }

            if (clipDesc.RandomFrames != null) {
                foreach (KeyValuePair<int, RandomFrameDesc> randomFrameEntry in clipDesc.RandomFrames) {
                    if (textureRectRegionChangerIsActive) {
                        if (RegenerateAtlas && !allFrames[randomFrameEntry.Value.Frame].name.Contains("AllGentelmenAtlasTexture"))
                        {
                            Sprite newSprite = TryCreateNewSpriteForAllGentelmenAtlasTexture(clipDesc.Name, allFrames[randomFrameEntry.Value.Frame]);
                            if (newSprite != null)
                            {
                                DestroyImmediate(allFrames[randomFrameEntry.Value.Frame]);
                                allFrames[randomFrameEntry.Value.Frame] = newSprite;
                            }
                        }
                    }
                    // Keyed by the clip's frame value from randomframes. The replacement sprite is
                    // the grid cell named by replaceby, packed first if needed.
                    clip.ToReplace.Add(randomFrameEntry.Key, new OSAnimationClip.RandomFrame(randomFrameEntry.Value, allFrames[randomFrameEntry.Value.Frame]));
                }
            }

            animations.Add(entry.Key, clip);
        }

        // Portrait and shadow rectangles are flipped from top-left to Unity's bottom-left origin:
        // y = sheet height - Y - height. The portrait pivots at its centre, the shadow at bottom
        // centre.
        Sprite portrait = Sprite.Create(texture2d, new Rect(
            animationSet.Portrait.XCoord,
            texture2d.height - animationSet.Portrait.YCoord - animationSet.Portrait.Height,
            animationSet.Portrait.Width,
            animationSet.Portrait.Height
        ), new Vector2(0.5f, 0.5f), 50f, 0, SpriteMeshType.FullRect);
        if (textureRectRegionChangerIsActive) {
            if (RegenerateAtlas && !portrait.name.Contains("AllGentelmenAtlasTexture"))
            {
                Sprite newSprite = TryCreateNewSpriteForAllGentelmenAtlasTexture("GentelmanPortraitSprite", portrait);
                if (newSprite != null)
                {
                    DestroyImmediate(portrait);
                    portrait = newSprite;
                }
                else {
                    DestroyImmediate(portrait);
                }
            }
        }
        Sprite shadow = Sprite.Create(texture2d, new Rect(
            animationSet.Shadow.XCoord,
            texture2d.height - animationSet.Shadow.YCoord - animationSet.Shadow.Height,
            animationSet.Shadow.Width,
            animationSet.Shadow.Height
        ), new Vector2(0.5f, 0f), 50f, 0, SpriteMeshType.FullRect);

        if (textureRectRegionChangerIsActive) {
            if (RegenerateAtlas && !shadow.name.Contains("AllGentelmenAtlasTexture"))
            {
                Sprite newSprite = TryCreateNewSpriteForAllGentelmenAtlasTexture("GentelmanShadowSprite", shadow);
                if (newSprite != null)
                {
                    DestroyImmediate(shadow);
                    shadow = newSprite;
                }
                else {
                    DestroyImmediate(shadow);
                }
            }
        }


        if (textureRectRegionChangerIsActive) {
            if (RegenerateAtlas) {
                // Grid sprites whose names lack the atlas marker are destroyed, unused cells
                // included.
                foreach (Sprite frame in allFrames)
                {
                    if (frame && !frame.name.Contains("AllGentelmenAtlasTexture"))
                    {
                        DestroyImmediate(frame);
                    }
                }

                // Textures loaded from .png files, or with .png or LoadGentelmanTexture in their
                // name, are destroyed outright, assets included. Any other texture is handed to
                // Resources.UnloadAsset, and failures are only logged.
                if (spritesheet.Path.ToLower().Contains(".png") || texture2d.name.ToLower().Contains(".png") || texture2d.name.Contains("LoadGentelmanTexture")) {
                    DestroyImmediate(texture2d, true);
                    texture2d = null;
                }

                if (texture2d != null)
                {
                    try
                    {
                        Resources.UnloadAsset(texture2d);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }

                if (GentelmenListManager.AllGentelmenAtlasTextures.Count > 0) {
                    texture2d = GentelmenListManager.AllGentelmenAtlasTextures[GentelmenListManager.AllGentelmenAtlasTextures.Count - 1];
                }
                if (GameSettings.Instance.ShowUnloadAssetsLogs) Debug.Log("OSAnimatorManager.LoadAnimator() | UnloadUnusedAssets");
                // Frees the source data that is now unreferenced. Outside workshop mode, a full
                // garbage collection and a finalizer wait follow.
                Resources.UnloadUnusedAssets();
                if (RegenerateAtlas && !WorkshopController.Instance.enabled) { // workshop mode has bad optimization
                    if (GameSettings.Instance.ShowUnloadAssetsLogs) Debug.Log("OSAnimatorManager.LoadAnimator() | System.GC.Collect");
                    GC.Collect();
                    if (GameSettings.Instance.ShowUnloadAssetsLogs) Debug.Log("System.GC.WaitForPendingFinalizers");
                    GC.WaitForPendingFinalizers();
                }
            }
        }


        // All three caches are written together under the path, which the readers in this class
        // rely on.
        CachedClips[spritesheet.Path] = animations;
        CachedPortraits[spritesheet.Path] = portrait;
        CachedShadows[spritesheet.Path] = shadow;
    }
    
    /// <summary>
    /// Returns the cached portrait for a row's spritesheet, loading the whole animator set for that
    /// path on a miss.
    /// </summary>
    public Sprite GetPortrait(Google2u.GentelmenListRow gentelmanDesc)
    {
        GentelmanSpritesheet spritesheet = new GentelmanSpritesheet(gentelmanDesc._Spritesheet, gentelmanDesc._SpritesheetOffsetX, gentelmanDesc._SpritesheetOffsetY);

        if (!CachedPortraits.ContainsKey(spritesheet.Path))
        {
            LoadAnimator(gentelmanDesc._AnimationScheme, spritesheet);
        }

        return CachedPortraits[spritesheet.Path];
    }



    /// <summary>
    /// Each backup is filled only while it is empty. The first snapshot is kept, and later calls do
    /// nothing until the backups are emptied. Keys and objects are shared with the live caches.
    /// </summary>
    public void CreateCacheInMenuBackup () {
        Debug.Log("CreateCacheInMenuBackup()");
        if (CachedClipsInMenuBackup.Count <= 0) {
            foreach (var key in CachedClips.Keys) {
                CachedClipsInMenuBackup.Add(key, CachedClips[key]);
            }
        }
        if (CachedPortraitsInMenuBackup.Count <= 0) {
            foreach (var key in CachedPortraits.Keys) {
                CachedPortraitsInMenuBackup.Add(key, CachedPortraits[key]);
            }
        }
        if (CachedShadowsInMenuBackup.Count <= 0) {
            foreach (var key in CachedShadows.Keys) {
                CachedShadowsInMenuBackup.Add(key, CachedShadows[key]);
            }
        }
    }

    /// <summary>
    /// Asks GentelmenListManager for each menu backup atlas page by index and discards the result.
    /// Each live cache is then replaced by its backup when that backup is not empty. An empty
    /// backup leaves its live cache as it was.
    /// </summary>
    public void SetCacheFromInGameBackup () {
        Debug.Log("SetCacheFromInGameBackup()");

        int index = 0;
        foreach (var textInMenu in GentelmenListManager.AllGentelmenAtlasTexturesInMenuBackup) {
            GentelmenListManager.GetGentelmenAtlasTexturesInMenuBackup(index);
            index++;
        }

        if (CachedClipsInMenuBackup.Count > 0) {
            CachedClips.Clear();
            foreach (var key in CachedClipsInMenuBackup.Keys) {
                CachedClips.Add(key, CachedClipsInMenuBackup[key]);
            }
        }
        if (CachedPortraitsInMenuBackup.Count > 0) {
            CachedPortraits.Clear();
            foreach (var key in CachedPortraitsInMenuBackup.Keys) {
                CachedPortraits.Add(key, CachedPortraitsInMenuBackup[key]);
            }
        }
        if (CachedShadowsInMenuBackup.Count > 0) {
            CachedShadows.Clear();
            foreach (var key in CachedShadowsInMenuBackup.Keys) {
                CachedShadows.Add(key, CachedShadowsInMenuBackup[key]);
            }
        }
    }
    public Dictionary<string, Dictionary<string, OSAnimationClip>> GetCachedClips()
    {
        return CachedClips;
    }
    void Awake()
    {
        WasQuit = false;
    }
    /// <summary>
    /// Removes a gentleman's cache entries by resolving its spritesheet path. The shadow's texture
    /// is read before removal: after packing it is the atlas page, otherwise the sheet. It is
    /// passed to UnloadCachedTextures only when it is still a live Unity object.
    /// </summary>
    public void RemoveCacheByGentelmanID(string gentelmanID) {
        string path = GentelmenListManager.GetSpritesheetPath(gentelmanID);
        Debug.Log("RemoveCacheByGentelmanID: " + gentelmanID+" path: "+path);
        Texture2D texture = null;
        if (CachedShadows.ContainsKey(path)) {
            if (CachedShadows[path].texture)
                texture = CachedShadows[path].texture;
            CachedShadows.Remove(path);
        }
        if (CachedClips.ContainsKey(path)) {
            CachedClips.Remove(path);
        }
        if (CachedPortraits.ContainsKey(path))
        {
            CachedPortraits.Remove(path);
        }
        if (texture) {
            GentelmenListManager.UnloadCachedTextures(texture);
        }
    }
    /// <summary>
    /// Clears the animator list and the live caches but not the menu backups, so
    /// SetCacheFromInGameBackup can still restore them.
    /// </summary>
    public void Reset ()
    {
        AllSpriteAnimators.Clear();
        CachedClips.Clear();
        CachedPortraits.Clear();
        CachedShadows.Clear();
    }

    void OnApplicationQuit()
    {
        WasQuit = true;
    }

    /// <summary>
    /// Adds the node only when it belongs to no list, since LinkedList.AddLast throws for a node
    /// already in a list. A node already in this list is not added twice.
    /// </summary>
    public void AddSpriteAnimator(LinkedListNode<OSAnimator> animator)
    {
        if (AllSpriteAnimators != null && animator != null && animator.List == null)
        {
            AllSpriteAnimators.AddLast(animator);
        }
    }

    /// <summary>
    /// Removes only a node owned by this list, since LinkedList.Remove throws for a node from
    /// another list.
    /// </summary>
    public void RemoveSpriteAnimator(LinkedListNode<OSAnimator> animator)
    {
        if (AllSpriteAnimators != null && animator != null && animator.List != null && animator.List == AllSpriteAnimators)
        {
            AllSpriteAnimators.Remove(animator);
        }
    }

    /// <summary>
    /// Walks from the last node back to the first, reading Previous before handling the current
    /// node so a null animator can be removed mid-walk. Animators added during the walk go after
    /// the starting node and are first updated next frame.
    /// </summary>
    void LateUpdate()
    {
        if (Paused)
        {
            return;
        }
        LinkedListNode<OSAnimator> last = AllSpriteAnimators.Last;
        LinkedListNode<OSAnimator> node = last;

        while (node != null)
        {
            last = node;
            node = node.Previous;

            OSAnimator spriteAnimator = last.Value;

            if (spriteAnimator == null)
            {
                AllSpriteAnimators.Remove(last);
            }
            else
            {
                spriteAnimator.UpdateAnimation();
            }
        }

    }

    /// <summary>
    /// Emptying the list sets each node's List to null, so the same nodes can be added again later.
    /// </summary>
    public void StopAllAnimators() {
        AllSpriteAnimators.Clear();
    }
    public void Pause()
    {
        Paused = true;
    }

    public void Resume()
    {
        Paused = false;
    }



    /// <summary>
    /// Frame is the replacement grid cell from replaceby. Chance is the JSON chance value, passed
    /// on unchanged.
    /// </summary>
    public struct RandomFrameDesc
    {
        public int Frame;
        public int Chance;

        public RandomFrameDesc(int frame, int chance)
        {
            Frame = frame;
            Chance = chance;
        }
    }

    /// <summary>
    /// Pixel rectangle for the portrait or shadow, with YCoord measured downward from the sheet's
    /// top edge.
    /// </summary>
    struct SpecialElement
    {
        public int XCoord;
        public int YCoord;
        public int Width;
        public int Height;

        public SpecialElement(int xCoord, int yCoord, int width, int height)
        {
            XCoord = xCoord;
            YCoord = yCoord;
            Width = width;
            Height = height;
        }
    }

    /// <summary>
    /// Parsed scheme, stored by value in AnimationsDesc. The Animations dictionary inside is shared
    /// by every copy.
    /// </summary>
    struct AnimationSetDesc
    {
        public string Name;
        public float StartXCoord;
        public float StartYCoord;
        public float FramesizeWidth;
        public float FramesizeHeight;
        public int FrameGridX;
        public int FrameGridY;
        public float DefaultFrameRate;
        public SpecialElement Portrait;
        public SpecialElement Shadow;
        public Dictionary<string, AnimationClipDesc> Animations;

        /// <summary>
        /// The column is frameIndex modulo FrameGridX, and x is the offset plus the column times
        /// the frame width.
        /// </summary>
        public float GetXCoord(int frameIndex, float offset)
        {
            return offset + (frameIndex % FrameGridX) * FramesizeWidth;
        }

        /// <summary>
        /// The row is frameIndex divided by FrameGridX. The sheet is read from the top, so the
        /// rectangle's bottom edge is texture height minus offset minus (row + 1) frame heights.
        /// </summary>
        public float GetYCoord(int frameIndex, float offset, int textureHeight)
        {
            return textureHeight - offset - ((frameIndex / FrameGridX) + 1) * FramesizeHeight;
        }
    }

    /// <summary>
    /// One clip as read from JSON. Events and RandomFrames stay null when the JSON has no such
    /// field, and LoadAnimator checks for that.
    /// </summary>
    struct AnimationClipDesc
    {
        public string Name;
        public float FrameRate;
        public List<int> FrameSequence;
        public Dictionary<int, string> Events;
        public Dictionary<int, RandomFrameDesc> RandomFrames;
    }
}
