using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main menu buttons. Each one plays the touch sound and then loads its scene.
/// </summary>
public class MainUIManager : MonoBehaviour
{
    public void OnStoryMode()
    {
        SoundManager_R.Instance.PlayTouchBGS();
        SceneManager_R.Instance.EpisodeSelectScene();
    }

    public void OnFreePlay()
    { 
        SoundManager_R.Instance.PlayTouchBGS();
        SceneManager_R.Instance.FreePlayScene();
    }

    public void OnSetting()
    {
        SoundManager_R.Instance.PlayTouchBGS();
        SceneManager_R.Instance.SettingScene();
    }

    public void OnReBuild()
    {
        SoundManager_R.Instance.PlayTouchBGS();
        SceneManager_R.Instance.ReBuildScene();
    }

    public void OnAlbum()
    {
        SoundManager_R.Instance.PlayTouchBGS();
        SceneManager_R.Instance.AlbumScene();
    }
    static UnityEngine.Events.UnityAction bc;
    /// <summary>
    /// On Android the back key maps to Escape. GetKeyDown is true only on the frame the key goes
    /// down, so the quit prompt is requested once per press.
    /// </summary>
    private void Update()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                DialogUIManager.instance.SetYesNo("Notice", "종료하시겠습니까?", Application.Quit);
            }
        }
    }
}
