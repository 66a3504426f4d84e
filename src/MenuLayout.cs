/*
 * Fills a menu entry with a localized main label, an optional sub-label and one icon shown on both
 * sides, and offers a static helper that spawns a short fading copy of a UI object. Setup applies
 * label, icon and sub-label in that order; each setter also works alone. SpawnGhostSplash
 * duplicates an object under a parent, strips its layout and input, places it over the source and
 * tweens it out, destroying the copy at the end.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuLayout : MonoBehaviour
{
    public GameObject LeftIconContainer;
    public Image LeftIcon;
    public GameObject RightIconContainer;
    public Image RightIcon;

    public RectTransform LabelContainerRectTransform;

    [HideInInspector]
    public Vector2 DefaultLabelContainerAnchoredPosition;

    public Text MainLabelText;
    public Text SubLabelText;

    public void SetMainLabel(string newLabelString)
    { 
        // When the lookup yields an empty string the untranslated string is shown, so plain text
        // works as well as keys.
        string translatedMainLabelString = I2.Loc.ScriptLocalization.Get(newLabelString);
        MainLabelText.text = translatedMainLabelString.Length > 0 ? translatedMainLabelString : newLabelString;
    }

    public void SetSubLabel(string newSubLabelString)
    {
        string translatedSubLabelString = I2.Loc.ScriptLocalization.Get(newSubLabelString);
        // Falls back to the raw string; if that is empty too, the sub-label object is hidden
        // rather than shown blank.
        if (translatedSubLabelString.Length < 1)
        {
            translatedSubLabelString = newSubLabelString;
        }

        if (translatedSubLabelString.Length > 0)
        {
            SubLabelText.text = translatedSubLabelString;
            SubLabelText.gameObject.SetActive(true);
        }
        else
        {
            SubLabelText.gameObject.SetActive(false);
        }
    }

    public void SetIcon(string iconName)
    {
        Sprite iconSprite = null;
        // An empty name skips the lookup and passes null, which hides both icons.
        if (iconName.Length > 0)
        {
            iconSprite = GameSettings.Instance.GetIcon(iconName);
        }
        SetIcon(iconSprite);
    }

    /// <summary>
    /// Both containers toggle together and both icons get the same sprite; each check avoids
    /// setting what is already set.
    /// </summary>
    public void SetIcon(Sprite iconSprite)
    {
        if (iconSprite)
        {
            if (!LeftIconContainer.GetActive())
            {
                LeftIconContainer.SetActive(true);
            }

            if (!RightIconContainer.GetActive())
            {
                RightIconContainer.SetActive(true);
            }

            if (LeftIcon.sprite != iconSprite)
            {
                LeftIcon.sprite = iconSprite;
            }

            if (RightIcon.sprite != iconSprite)
            {
                RightIcon.sprite = iconSprite;
            }
        }
        else
        {
            if (LeftIconContainer.GetActive())
            {
                LeftIconContainer.SetActive(false);
            }

            if (RightIconContainer.GetActive())
            {
                RightIconContainer.SetActive(false);
            }
        }
    }

    public void Setup(string newLabelString, string iconName = "", string newSubLabelString = "")
    {
        SetMainLabel(newLabelString);
        SetIcon(iconName);
        SetSubLabel(newSubLabelString);
    }

    /// <summary>
    /// Returns the copy, or null when there is nothing to copy. The tween destroys the copy after
    /// animDuration seconds.
    /// </summary>
    public static GameObject SpawnGhostSplash(GameObject object2spawn, Transform parentTransform, Sprite specialSprite = null, float sizeMultiplier = 1f, float animDuration = .5f, bool withChildren = true, bool extrudeAnimType = false, bool alwaysAbove = false)
    {
        if (!object2spawn)
        {
            return null;
        }
        GameObject duplicatedGameObject;
        duplicatedGameObject = Instantiate(object2spawn, parentTransform);
        duplicatedGameObject.transform.localScale = object2spawn.transform.localScale;
        // Ignoring layout keeps a parent layout group from moving the copy off the source;
        // disabling its Selectable keeps it from taking input.
        LayoutElement layoutElement = duplicatedGameObject.GetComponent<LayoutElement>();
        if (!layoutElement)
        {
            layoutElement = duplicatedGameObject.AddComponent<LayoutElement>();
        }
        if (layoutElement)
        {
            layoutElement.ignoreLayout = true;
        }
        Selectable selectable = duplicatedGameObject.GetComponent<Selectable>();
        if (selectable)
        {
            selectable.enabled = false;
        }

        if (!withChildren)
        {
            Transform[] childrenTransform = duplicatedGameObject.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in childrenTransform)
            {
                if (child && child.parent == duplicatedGameObject.transform)
                {
                    DestroyImmediate(child.gameObject);
                }
            }
        }

        Image img = duplicatedGameObject.GetComponent<Image>();
        if (img)
        {
            // Raycasts are turned off so the copy does not block clicks meant for what lies
            // beneath.
            img.SetNativeSize();
            img.raycastTarget = false;
            if (specialSprite)
            {
                img.sprite = specialSprite;
            }
        }

        RectTransform rectTransform = duplicatedGameObject.GetComponent<RectTransform>();
        if (rectTransform)
        {
            // Centers anchors and pivot, then shifts by the pivot difference times the source size
            // so the copy's center lands on the source's center. Example: source pivot (0, 1) and
            // size 200 by 50 give an offset of (0.5 × 200, −0.5 × 50) = (100, −25).
            rectTransform.anchorMin = new Vector2(.5f, .5f);
            rectTransform.anchorMax = new Vector2(.5f, .5f);
            rectTransform.pivot = new Vector2(.5f, .5f);
            rectTransform.sizeDelta = (object2spawn.transform as RectTransform).rect.size;
            rectTransform.position = (rectTransform.transform as RectTransform).position = object2spawn.transform.position;
            rectTransform.anchoredPosition += new Vector2((rectTransform.pivot.x - (object2spawn.transform as RectTransform).pivot.x) * (object2spawn.transform as RectTransform).rect.width, (rectTransform.pivot.y - (object2spawn.transform as RectTransform).pivot.y) * (object2spawn.transform as RectTransform).rect.height);
        }

        CanvasGroup cg = null;

        Canvas canvas = duplicatedGameObject.GetComponent<Canvas>();
        if (!canvas)
        {
            canvas = duplicatedGameObject.AddComponent<Canvas>();
        }
        if (canvas)
        {
            // A copy with children, or with alwaysAbove, sorts on the "Above" layer at order 999;
            // otherwise its order comes from its sibling position set below.
            if (withChildren || alwaysAbove)
            {
                canvas.overrideSorting = true;
                canvas.sortingLayerName = "Above";
                canvas.sortingOrder = 999;
            }
            cg = duplicatedGameObject.AddComponent<CanvasGroup>();
        }

        if (!withChildren)
        {
            // Without children the copy goes right after the first OSGamePadUIObjectController
            // under the parent, or first among siblings when there is none.
            OSGamePadUIObjectController selectedUIObject = parentTransform.GetComponentInChildren<OSGamePadUIObjectController>(true);
            if (selectedUIObject)
            {
                duplicatedGameObject.transform.SetSiblingIndex(selectedUIObject.gameObject.transform.GetSiblingIndex() + 1);
            }
            else
            {
                duplicatedGameObject.transform.SetAsFirstSibling();
            }
        }

        // Factor runs from 0 to 1: alpha falls to 0 while either the image grows by factor ×
        // sizeMultiplier units per axis or the scale grows to 1 + sizeMultiplier, e.g. 2 with the
        // default multiplier of 1.
        Action<Vector2> AnimateUISplash = delegate (Vector2 defaultSize) {
            LeanTween.value(duplicatedGameObject, delegate (float factor) {
                if (cg)
                {
                    cg.alpha = 1f - factor;
                }
                if (img && extrudeAnimType)
                {
                    img.rectTransform.sizeDelta = defaultSize + new Vector2(factor * sizeMultiplier, factor * sizeMultiplier);
                }
                else
                {
                    duplicatedGameObject.transform.localScale = (Vector3.one + Vector3.one * factor * sizeMultiplier);
                }
            }, 0f, 1f, animDuration).setOnComplete(() => DestroyImmediate(duplicatedGameObject));
        };
        AnimateUISplash(rectTransform.sizeDelta);
        return duplicatedGameObject;
    }
}
