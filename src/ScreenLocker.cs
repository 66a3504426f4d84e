/*
 * Provides a persistent full-screen input blocker. Show activates a raycast-catching object on a
 * canvas moved to the front and clears the UI selection, Hide deactivates it, and IsActive reports
 * its state. The Instance getter finds the canvas by name or instantiates it from Resources, and
 * Awake keeps it across scene loads.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ScreenLocker : MonoBehaviour {
    private static ScreenLocker _Instance;
    public static ScreenLocker Instance {
        get {
            if (_Instance == null) {
                GameObject lockerObject = GameObject.Find("ScreenLockerCanvas");
                if (!lockerObject) {
                    // A newly instantiated canvas is renamed so later lookups by name find it, and
                    // is placed last among its siblings.
                    lockerObject = (GameObject.Instantiate(Resources.Load("ScreenLockerCanvas"), Vector3.zero, Quaternion.identity) as GameObject);
                    lockerObject.name = "ScreenLockerCanvas";
                    lockerObject.transform.SetAsLastSibling();
                }
                if (lockerObject) {
                    _Instance = lockerObject.GetComponent<ScreenLocker>();
                }
            }
            return _Instance;
        }
    }

    public GameObject CatchRaycastObject;
    private Canvas MyCanvas;
    private bool WasIni = false;

    private void Awake() {
        _Instance = this;
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(_Instance);
        MyCanvas = GetComponent<Canvas>();
        Ini();
    }

    void OnDestroy() {
        _Instance = null;
    }

    /// <summary>
    /// The scale factor is copied from CanvasController only once. If that controller is missing,
    /// the error is logged, WasIni is still set, and the blocker object keeps its prefab state.
    /// </summary>
    private void Ini() {
        if (MyCanvas.worldCamera == null) {
            MyCanvas.worldCamera = Camera.main;
        }
        if (WasIni == false) {
            WasIni = true;
            if (CanvasController.Instance) {
                MyCanvas.scaleFactor = CanvasController.Instance.MyCanvas.scaleFactor;
                CatchRaycastObject.SetActive(false);
            }
            else {
                Debug.LogError("CanvasController.Instance == null");
            }
        }
    }

    public void Show() {
        CatchRaycastObject.SetActive(true);
        transform.SetAsLastSibling();
        if (EventSystem.current && EventSystem.current.currentSelectedGameObject && !EventSystem.current.alreadySelecting) {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    public bool IsActive() {
        return CatchRaycastObject.GetActive();
    }

    public void Hide() {
        CatchRaycastObject.SetActive(false);
    }
}
