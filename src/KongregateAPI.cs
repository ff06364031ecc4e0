using UnityEngine;

/// <summary>
/// Connects to the Kongregate page API and shows connection details and a stat-submit test panel.
/// </summary>
public class KongregateAPI : MonoBehaviour
{
	public bool IsKongregate;
	public int UserId;
	public string UserName = "Guest";
	public string GameAuthToken = string.Empty;
	
	//this is used to display the submission controls in the gui below (for a quick test)
	private string m_debugStatistic = "stat";
	private int m_debugStatisticValue = 0;
	
	//kongregate callback method
	private void OnKongregateAPILoaded(string pUserInfoString)
	{
		// Expects "id|name|token". A non-numeric id or fewer than three parts throws.
		IsKongregate = true;
		string[] userInfoParams = pUserInfoString.Split('|');
		UserId = int.Parse(userInfoParams[0]);
		UserName = userInfoParams[1];
		GameAuthToken = userInfoParams[2];
	}
	
	//Log whether we could interface with the API and other debug info
	private void OnGUI()
	{
		if(IsKongregate)
		{
			GUILayout.Label("Connected!");
			GUILayout.Label("UserID: " + UserId);
			GUILayout.Label("UserName: " + UserName);
			GUILayout.Label("gameAuthToken: " + GameAuthToken);
		}
		else
		{
			GUILayout.Label("Not Connected");
		}

		GUILayout.BeginHorizontal();
		m_debugStatistic = GUILayout.TextField(m_debugStatistic,GUILayout.Width(100));
		if(GUILayout.Button("-"))
		{
			// The test value never goes below 0.
			m_debugStatisticValue = Mathf.Max(0,m_debugStatisticValue-1);
		}
		GUILayout.Label(m_debugStatisticValue.ToString());
		if(GUILayout.Button("+"))
		{
			m_debugStatisticValue += 1;
		}
		
		if (GUILayout.Button("Sumbit Statistic")) {
			Application.ExternalCall("kongregate.stats.submit", m_debugStatistic, m_debugStatisticValue);
		}
		
		GUILayout.EndHorizontal();
	}
	
	void Awake()
	{
		// Survives Application.LoadLevel so the restart button keeps the connection state.
		DontDestroyOnLoad(this.gameObject);
	}
	
	//Mark APILoaded as the method to call when the API is loaded
	void Start() {
		// The page calls back by object name, so this GameObject must be named KongregateAPI.
		Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('KongregateAPI', 'OnKongregateAPILoaded');}");
	}
}
