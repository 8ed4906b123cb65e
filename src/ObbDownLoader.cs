using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class ObbDownLoader : MonoBehaviour 
{
	private string expPath;
	private bool downloadStarted = false;

	private string nextScene = "Start_R";   // The scene to load after the download is complete.

	private void Start()
	{
		if(!GooglePlayDownloader.RunningOnAndroid())
		{
			SceneManager.LoadScene(nextScene);
		}
		else
		{
			expPath = GooglePlayDownloader.GetExpansionFilePath();
			GooglePlayDownloader.FetchOBB();
			StartCoroutine(loadLevel());
		}
	}
	protected IEnumerator loadLevel()
	{
		string mainPath;
		do
		{
			yield return new WaitForSeconds(0.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath( this.expPath );
		} while(mainPath == null);

		if(!downloadStarted)
		{
			downloadStarted = true;

			string uri = "file://" + mainPath;
			// Version 0 is passed to LoadFromCacheOrDownload; the next scene loads only when the
			// request reports no error, otherwise this scene stays.
			WWW www = WWW.LoadFromCacheOrDownload(uri,0);
			yield return www;

			if(www.error!=null)
			{
				Debug.Log("wwww error " + www.error);
			}
			else
			{
				SceneManager.LoadScene(nextScene);
			}
			www.Dispose();
		}
	}
}
