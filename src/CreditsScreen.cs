/*
 * Plays a credits roll. On enable it scrolls to the top, swaps menu music for credits music, and
 * can fade the background and logo in from transparent. Update scrolls the text at a speed that
 * ramps toward ScrollSpeed. At the bottom it hides the screen and activates SwitchToObjectOnEnd.
 * After FadeOut it slides the view off the top and fades the background out before hiding. All
 * timing uses unscaled time, so it also runs with the game paused. Start pads the text with
 * spacers the height of the viewport and rewrites preset codes through ReplaceInText.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CreditsScreen : MonoBehaviour
{
    public static CreditsScreen Instance;
    /// <summary>
    /// When set, OnDisable leaves the music alone.
    /// </summary>
    bool IsDestroying = false;

    public Image Background;
    Color DefaultBackgroundColor = Color.white;

    public Image Logo;
    Color DefaultLogoColor = Color.white;

    public bool WithFadeIn = true;
    bool DoFadeOut;
    float ShownTime;

    public GameObject MyViewport;
    public ScrollRect MyScrollRect;
    public Scrollbar MyScrollBar;

    public GameObject BeforeTextObject;
    public Text TextObject;
    public GameObject AfterTextObject;

    public float ScrollSpeed = 100f;

    public GameObject SwitchToObjectOnEnd;

    Color DefaultTextColor = Color.white;

    public List<TextStylePreset> TextStylePresets = new List<TextStylePreset>();

    [Serializable]
    public class TextStylePreset
    {
        public string RichTextCode = string.Empty;
        public string PresetCode = string.Empty;
    }

    void Awake()
    {
        Instance = this;

        if (Background)
        {
            DefaultBackgroundColor = Background.color;
        }

        if (Logo)
        {
            DefaultLogoColor = Logo.color;
        }

        if (TextObject)
        {
            DefaultTextColor = TextObject.color;
        }
    }

    // Use this for initialization
    void Start()
    {
        LayoutElement layoutElem = BeforeTextObject.GetComponent<LayoutElement>();
        if(layoutElem)
        {
            // Spacers as tall as the viewport let the text start below the visible area and scroll
            // fully out before the end.
            layoutElem.minHeight = ((RectTransform)MyViewport.transform).rect.height;
        }

        layoutElem = AfterTextObject.GetComponent<LayoutElement>();
        if (layoutElem)
        {
            layoutElem.minHeight = ((RectTransform)MyViewport.transform).rect.height;
        }

        TextObject.text = ReplaceInText(TextObject.text);
    }

    /// <summary>
    /// Removes "@@@", then applies each preset in list order, so later presets see earlier
    /// replacements. When both codes split on braces into the same number of parts, the parts are
    /// paired. The rich part equal to the text between the first '{' and the last '}' is skipped.
    /// For example, rich "&lt;b&gt;{x}&lt;/b&gt;" with preset "[b]{x}[/b]" turns "[b]" into
    /// "&lt;b&gt;" and "[/b]" into "&lt;/b&gt;".
    /// </summary>
    public string ReplaceInText(string source)
    {
        string target = source;

        target = target.Replace("@@@", string.Empty);

        char[] charSeparators = new char[] {'{', '}'}; 

        foreach (TextStylePreset textStylePreset in TextStylePresets)
        {
            string[] richCodeParts = textStylePreset.RichTextCode.Split(charSeparators);
            string[] presetCodeParts = textStylePreset.PresetCode.Split(charSeparators);
            string presetCode = string.Empty;
            // The +1 skips the brace itself. The inner code stays empty unless a '}' comes after
            // that start.
            int resultStartIndex = textStylePreset.RichTextCode.IndexOf('{') + 1;
            int resultEndIndex = textStylePreset.RichTextCode.LastIndexOf('}');
            if(resultStartIndex < resultEndIndex)
            {
                int resultLength = resultEndIndex - resultStartIndex;
                presetCode = textStylePreset.RichTextCode.Substring(resultStartIndex, resultLength);
            }

            List<string> tmpList = new List<string>();
            List<string> tmpPCodeList = new List<string>();
            // If the part counts differ, the whole preset code is replaced by the whole rich code.
            if (richCodeParts.Length > 0 && richCodeParts.Length == presetCodeParts.Length)
            {
                for (int i = 0; i < richCodeParts.Length; i++)
                {
                    if(richCodeParts[i] == presetCode)
                    {
                        continue;
                    }

                    tmpList.Add(richCodeParts[i]);
                    tmpPCodeList.Add(presetCodeParts[i]);
                }
            }
            else
            {
                tmpList.Add(textStylePreset.RichTextCode);
                tmpPCodeList.Add(textStylePreset.PresetCode);
            }

            for (int i = 0; i < tmpList.Count; i++)
            {
                target = target.Replace(tmpPCodeList[i], tmpList[i]);
            }
        }

        return target;
    }

    void OnEnable()
    {
        DoFadeOut = false;
        ShownTime = Time.unscaledTime;
        // A normalized y of 1 is the top of the content.
        MyScrollBar.value = 1f;
        MyScrollRect.normalizedPosition = new Vector2(MyScrollRect.normalizedPosition.x, 1f);

        if (EventSystem.current)
        {
            Button firstButton = GetComponentInChildren<Button>();
            if (firstButton)
            {
                EventSystem.current.SetSelectedGameObject(firstButton.gameObject);
            }
            else if (!EventSystem.current.alreadySelecting)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }

        ((RectTransform)MyScrollRect.transform).anchorMin = new Vector2(0f, 0f);
        ((RectTransform)MyScrollRect.transform).anchorMax = new Vector2(1f, 1f);

        MainMenuMusic.Get().FadeOut();

        CreditsMusic.Get().FadeIn();
        
        // Only the background and logo start transparent. Update fades them and the text back to
        // the colours saved in Awake.
        if (WithFadeIn)
        {
            if (Background)
            {
                Color color = DefaultBackgroundColor;
                color.a = 0f;

                Background.color = color;
            }

            if (Logo)
            {
                Color color = DefaultLogoColor;
                color.a = 0f;

                Logo.color = color;
            }
        }
    }

    void OnDestroy()
    {
        IsDestroying = true;
    }

    void OnApplicationQuit()
    {
        IsDestroying = true;
    }

    void OnDisable()
    {
        if (!IsDestroying)
        {
            MainMenuMusic.Get().FadeIn();
            CreditsMusic.Get().FadeOut();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Without WithFadeIn, FadeOut hides the screen on the next frame with no animation.
        if(WithFadeIn)
        {
            if (DoFadeOut)
            {
                if(Background)
                {
                    Color color = DefaultBackgroundColor;
                    color.a = 0f;
                    Background.color = Color.Lerp(Background.color, color, Time.unscaledDeltaTime * 8f);
                }

                if (TextObject)
                {
                    RectTransform rectT = MyScrollRect.transform as RectTransform;
                    // Anchors at 1.5..2.5 place the scroll view wholly above its parent. Each
                    // anchor snaps once it is within 0.01, because lerp only approaches.
                    Vector2 targetAnchorMin = new Vector2(0f, 1.5f);
                    Vector2 targetAnchorMax = new Vector2(1f, 2.5f);

                    if (rectT.anchorMin != targetAnchorMin)
                    {
                        Vector2 tmp = rectT.anchorMin - targetAnchorMin;
                        if(tmp.magnitude <= 0.01f)
                        {
                            rectT.anchorMin = targetAnchorMin;
                        }
                        else
                        {
                            rectT.anchorMin = Vector2.Lerp(rectT.anchorMin, targetAnchorMin, Time.unscaledDeltaTime * 2.5f);
                        }
                    }

                    if (rectT.anchorMax != targetAnchorMax)
                    {
                        Vector2 tmp = rectT.anchorMax - targetAnchorMax;
                        if (tmp.magnitude <= 0.01f)
                        {
                            rectT.anchorMax = targetAnchorMax;
                        }
                        else
                        {
                            rectT.anchorMax = Vector2.Lerp(rectT.anchorMax, targetAnchorMax, Time.unscaledDeltaTime * 2.5f);
                        }
                    }
                }

                // Hiding waits for the background alpha, not for the slide, so the view may still
                // be moving when it hides.
                if(Background.color.a <= 0.005f)
                {
                    gameObject.SetActive(false);
                    return;
                }
            }
            else
            {
                if (Background)
                {
                    // The background comes back twice as fast as the logo and text.
                    Background.color = Color.Lerp(Background.color, DefaultBackgroundColor, Time.unscaledDeltaTime * 2f);
                }

                if (Logo)
                {
                    Logo.color = Color.Lerp(Logo.color, DefaultLogoColor, Time.unscaledDeltaTime);
                }

                if (TextObject)
                {
                    TextObject.color = Color.Lerp(TextObject.color, DefaultTextColor, Time.unscaledDeltaTime);
                    TextObject.lineSpacing = 1f;
                }
            }
        }
        else if (DoFadeOut)
        {
            gameObject.SetActive(false);
            return;
        }


        if (DoFadeOut)
        {
            MyScrollRect.velocity = new Vector2(0f, 0f);
        }
        else
        {
            // The lerp weight grows with time since enable and reaches 1 after 10 seconds. For
            // example, 2 s in, each frame moves the velocity 20% of the way to ScrollSpeed.
            MyScrollRect.velocity = new Vector2(0f, Mathf.Lerp(MyScrollRect.velocity.y, ScrollSpeed, (Time.unscaledTime - ShownTime) * 0.1f));
        }

        if (SwitchToObjectOnEnd)
        {
            // A normalized y near 0 means the bottom has been reached.
            if (MyScrollRect.normalizedPosition.y <= 0.001f)
            {
                gameObject.SetActive(false);
                SwitchToObjectOnEnd.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The music switches at once, while Update runs the visual fade.
    /// </summary>
    public void FadeOut()
    {
        DoFadeOut = true;

        MainMenuMusic.Get().FadeIn();
        CreditsMusic.Get().FadeOut();
    }
}
