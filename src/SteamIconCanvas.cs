/*
 * Persistent overlay that pulses an icon while any named process is registered.
 * ShowSteamProcessIcon adds a process name, optionally with a timeout, and restarts a 15 s
 * fallback timer. Update counts down the per-process timeouts in unscaled time and drops expired
 * names through TryHideSteamProcessIcon. It hides everything when the fallback timer runs out. The
 * icon fades out once hidden and is kept transparent while the splash movie is active.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

using UnityEngine.EventSystems;

public class SteamIconCanvas : MonoBehaviour
{
	private static SteamIconCanvas _Instance;
	
	/// <summary>
	/// Finds an existing object by name or instantiates the prefab from Resources, so callers get
	/// an instance even when none was placed in the scene.
	/// </summary>
	public static SteamIconCanvas Instance
	{
		get
		{
			if(_Instance == null)
			{
				var obj = GameObject.Find("SteamIconCanvas");
				
				if(!obj)
				{
					obj = GameObject.Instantiate(Resources.Load("SteamIconCanvas"), Vector3.zero, Quaternion.identity) as GameObject;
					obj.name = "SteamIconCanvas";
					obj.transform.SetAsLastSibling();
				}
				
				if(obj)
					_Instance = obj.GetComponent<SteamIconCanvas>();
			}
			
			return _Instance;
		}
	}
	
	private Canvas MyCanvas;
	
	public Image Icon;
	
	void Awake()
	{
		_Instance = this;
		
		GameObject.DontDestroyOnLoad(this.gameObject);
		GameObject.DontDestroyOnLoad(_Instance);
		
		MyCanvas = GetComponent<Canvas>();
		
		var clr = Icon.color;
		clr.a = 0;
		Icon.color = clr;
	}
	
	void OnDestroy()
	{
		_Instance = null;
	}
	
	void Update()
	{
		if(MyCanvas.worldCamera==null)
			MyCanvas.worldCamera = Camera.main;
		
		if(Icon)
		{
			var clr = Icon.color;
			if(IsVisible)
				clr.a = .5f + .5f * (0.5f + 0.5f * Mathf.Cos(Time.time * Mathf.PI * 2));
			else
				clr.a = Mathf.Lerp(clr.a, 0, Time.unscaledDeltaTime * 3);
			
			if(SplashMovie.Instance && SplashMovie.Instance.gameObject.GetActive())
				clr.a = 0;
			
			Icon.color = clr;
		}
		
		try
		{
			if( AutoHideProcessList.Count > 0)
			{
				// Walks backward so RemoveAt does not shift entries still to be visited.
				for(int i = AutoHideProcessList.Count-1 ; i>=0 ; i--)
				{
					if(AutoHideProcessList[i]==null)
					{
						AutoHideProcessList.RemoveAt(i);
						continue;
					}
					
					AutoHideProcessList[i].TimeToHide -= Time.unscaledDeltaTime;
					
					if(AutoHideProcessList[i].TimeToHide<=0)
					{
						TryHideSteamProcessIcon(AutoHideProcessList[i].ProcessName);
						// TryHideSteamProcessIcon can reach Hide, which clears both lists. The
						// index is therefore checked before removing, and the loop stops
						// otherwise.
						if(AutoHideProcessList.Count>0 && SteamProcessesList.Count>0 && i < AutoHideProcessList.Count)
							AutoHideProcessList.RemoveAt(i);
						else
							break;
					}
				}
			}
			
			if( TimeToHideSteamProcessIcon>0)
			{
				TimeToHideSteamProcessIcon -= Time.unscaledDeltaTime;
				
				if(TimeToHideSteamProcessIcon <=0)
				{
					TimeToHideSteamProcessIcon = 0;
					HideSteamProcessIcon();
				}
			}
		}
		catch(System.Exception ex)
		{
			Debug.LogError(ex);
		}
		
	}
	
	[System.Serializable]
    public class AutoHideProcessData
    {
        public string ProcessName = string.Empty;
		
        public float TimeToHide = 1;
		
		public AutoHideProcessData(string newProcessName, float newTimeToHide)
		{
			ProcessName = newProcessName;
			TimeToHide = newTimeToHide;
		}
    }
	public List<AutoHideProcessData> AutoHideProcessList = new List<AutoHideProcessData>();
	
	public List<string> SteamProcessesList = new List<string>();
	
	private bool IsVisible;
	
	public void Show()
	{
		IsVisible=true;
	}
	
	public void Hide()
	{
		IsVisible=false;
		
		Instance.SteamProcessesList.Clear();
		Instance.AutoHideProcessList.Clear();
		TimeToHideSteamProcessIcon = 0;
	}
	
	/// <summary>
	/// Static, so the fallback timer is shared. Each ShowSteamProcessIcon call resets it to 15 s.
	/// </summary>
	private static float TimeToHideSteamProcessIcon;
	
	/// <summary>
	/// A name is stored only once in the process list, but each call with a positive timeout adds
	/// its own timeout entry.
	/// </summary>
	public static void ShowSteamProcessIcon(string processName, float autoTryHideAfterSecond = 0)
	{
		if(!Instance)
			return;
		
		if(!Instance.SteamProcessesList.Contains(processName))
			Instance.SteamProcessesList.Add(processName);

		if(autoTryHideAfterSecond>0)
			Instance.AutoHideProcessList.Add(new AutoHideProcessData(processName, autoTryHideAfterSecond));
		
		Instance.Show();
		
		TimeToHideSteamProcessIcon = 15f;
	}
	
	public static void HideSteamProcessIcon()
	{
		if(!Instance)
			return;
		
		Instance.Hide();
	}
	
	public static void TryHideSteamProcessIcon(string processName)
	{
		if(!Instance)
			return;
		
		if(Instance.SteamProcessesList.Contains(processName))
			Instance.SteamProcessesList.Remove(processName);
		
		if(Instance.SteamProcessesList.Count==0)
			HideSteamProcessIcon();
	}
	
    
}
