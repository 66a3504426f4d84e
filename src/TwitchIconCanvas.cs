/*
 * Persistent overlay canvas, found or created on first access and kept across scene loads. Show
 * and Hide toggle its own object's active state.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.EventSystems;

public class TwitchIconCanvas : MonoBehaviour
{
	private static TwitchIconCanvas _Instance;
	
	public static TwitchIconCanvas Instance
	{
		get
		{
			// Also true after OnDestroy clears the field, so a destroyed canvas is looked up or
			// instantiated again.
			if(_Instance == null)
			{
				var obj = GameObject.Find("TwitchIconCanvas");
				
				if(!obj)
				{
					obj = GameObject.Instantiate(Resources.Load("TwitchIconCanvas"), Vector3.zero, Quaternion.identity) as GameObject;
					obj.name = "TwitchIconCanvas";
					obj.transform.SetAsLastSibling();
				}
				
				if(obj)
					_Instance = obj.GetComponent<TwitchIconCanvas>();
			}
			
			return _Instance;
		}
	}
	
	private Canvas MyCanvas;
	
	public RectTransform Icon;
	
	void Awake()
	{
		_Instance = this;
		
		GameObject.DontDestroyOnLoad(this.gameObject);
		GameObject.DontDestroyOnLoad(_Instance);
		
		MyCanvas = GetComponent<Canvas>();
	}
	
	void OnDestroy()
	{
		_Instance = null;
	}
	
	void Update()
	{
		// Reassigned in any frame where the camera is missing, so the canvas picks up the main
		// camera after a scene change.
		if(MyCanvas.worldCamera==null)
			MyCanvas.worldCamera = Camera.main;
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
    
}
