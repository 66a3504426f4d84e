/*
 * Parks a hand image beside a target UI element and animates it so it slides in from the right and
 * then bounces sideways. Awake hides the image and attempts setup; Update retries Ini every frame
 * until a target exists and also runs the DoShow, DoHide and DoDestroy inspector flags. Ini
 * reparents this object under the target, anchors it to the target's middle-right edge
 * (middle-left and mirrored when FlipX is set) and starts the tween. LeanTweanID holds the running
 * tween so ShowHand, HideHand and DestroyHand can cancel it, with -1 meaning none.
 */
using UnityEngine;

public class ShortPointingHand : MonoBehaviour
{
    public bool FlipX;
    public float Rotate;
    public RectTransform TargetRectTransform;
    public UnityEngine.UI.Image MyHandImage;
    public float BounceInterval = 1f;

    public bool DoDestroy;
    public bool DoShow;
    public bool DoHide;

    private bool WasIni = false;

    private int LeanTweanID = -1;

    private void Awake()
    {
        MyHandImage.gameObject.SetActive(false);
        Ini();
    }

    private void Ini()
    {
        // WasIni limits setup to once per showing; ShowHand clears it to set up again, and without
        // a target nothing happens until a later Update.
        if (!WasIni && TargetRectTransform)
        {
            if (!WasIni)
            {
                // Refreshes canvas layout so the target's size is current before anchoring and
                // reading sizeDelta.
                Canvas.ForceUpdateCanvases() ;
            }
            else
            {
                UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(TargetRectTransform);
            }
      
            MyHandImage.gameObject.SetActive(true);
            transform.SetParent(TargetRectTransform);
            transform.localScale = Vector3.one;

            // For example, 450 becomes 90; a negative value stays negative, so -30 stays -30.
            float rotate = Rotate % 360;
            if (FlipX)
            {
                (transform as RectTransform).anchorMin = (transform as RectTransform).anchorMax = new Vector2(0f, 0.5f);
            }
            else
            {
                (transform as RectTransform).anchorMin = (transform as RectTransform).anchorMax = new Vector2(1f, 0.5f);
            }
            (transform as RectTransform).anchoredPosition = Vector2.zero;
            
            if (!FlipX)
            {
                // The search includes inactive children; if one is found, the hand is shifted
                // right by that object's width so it sits past it.
                var pad = TargetRectTransform.GetComponentInChildren<OSGamePadUIObjectController>(true);
                if (pad)
                {
                    (transform as RectTransform).anchoredPosition =
                        new Vector2((pad.transform as RectTransform).sizeDelta.x, 0f);
                }
            }

            if (!WasIni)
            {
                ((RectTransform)MyHandImage.transform).anchoredPosition = new Vector2(Screen.width, ((RectTransform)MyHandImage.transform).anchoredPosition.y);
                // The image starts Screen.width units to the right and eases to 0; the completion
                // callback starts the endless ping-pong between 0 and this object's width and
                // stores that tween's id, so later cancels reach the loop.
                LeanTweanID = LeanTween.moveX(((RectTransform)MyHandImage.transform), (0), BounceInterval).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                {
                                               LeanTweanID = LeanTween
                            .moveX(((RectTransform)MyHandImage.transform), ((RectTransform)transform).sizeDelta.x, BounceInterval)
                            .setEase(LeanTweenType.easeInOutSine)
                            .setLoopPingPong()
                            .id;
                }).id;
            }          

            if (FlipX)
            {
                // Scale was reset to one above, so repeated setups mirror once rather than
                // flipping back and forth.
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
            
            // EulerAngles takes radians, hence the degree conversion; this sets world rotation.
            transform.rotation = Quaternion.EulerAngles(0f, 0f, rotate * Mathf.Deg2Rad);
            WasIni = true;
        }
    }

    public void ShowHand(RectTransform target, bool flipX)
    {
        TargetRectTransform = target;
        FlipX = flipX;
        // Re-setup only happens while the image is hidden; a visible hand keeps its place even
        // though the target fields change.
        if (!MyHandImage.gameObject.GetActive())
        {
            if (LeanTweanID >= 0)
            {
                LeanTween.cancel(LeanTweanID);
                LeanTweanID = -1;
            }
            
            WasIni = false;
            Ini();
        }
        
        // With digital navigation on, the target gets focus, as a CloudButton when SceneController
        // exists and as a plain Selectable otherwise.
        if (TargetRectTransform && OSInputController.Instance.IsDigitalNavigationActive)
        {
            if (SceneController.Instance)
            {
                var cloudButton = TargetRectTransform.GetComponent<CloudButton>();
                if (cloudButton)
                {
                    cloudButton.Select();
                }
            }
            else
            {
                var selectable = TargetRectTransform.GetComponent<UnityEngine.UI.Selectable>();
                if (selectable)
                {
                    selectable.Select();
                }
            }
        }
    }

    public void HideHand()
    {
        // With a running tween the image slides off to the right before hiding; with none it hides
        // at once, so a second call hides immediately.
        if (LeanTweanID >= 0)
        {
            LeanTween.cancel(LeanTweanID);
            LeanTweanID = -1;

            LeanTween.moveX(((RectTransform) MyHandImage.transform), (Screen.width), BounceInterval)
                .setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                {
                    MyHandImage.gameObject.SetActive(false);
 
                });
        } else { MyHandImage.gameObject.SetActive(false); }

    }

    public void DestroyHand()
    {
        if (LeanTweanID >= 0)
        {
            LeanTween.cancel(LeanTweanID);
            // Exits in half the bounce time, then destroys the whole object.
            LeanTween.moveX(((RectTransform) MyHandImage.transform), (Screen.width), BounceInterval*0.5f)
                .setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                {
                    Destroy(gameObject);
 
                });
        }
        else{ Destroy(gameObject);}
    }

    void Update()
    {
        Ini();

        // Each flag is cleared after its action so it fires once; destroy is checked before show
        // and hide.
        if (DoDestroy)
        {
            DestroyHand();
            DoDestroy = false;
        }

        if (DoShow)
        {
            ShowHand(TargetRectTransform, FlipX);
            DoShow = false;
        }

        if (DoHide)
        {
            HideHand();
            DoHide = false;
        }
    }
}
