using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene navigation singleton. Each method swaps the whole scene by name, so the names must match
/// scenes included in the build.
/// </summary>
public class SceneManager_R : MonoBehaviour
{
    private static SceneManager_R _instance;

    public static SceneManager_R Instance
    {
        get
        {
            // Unity's overloaded bool check, so a destroyed instance also counts as missing and is
            // looked up or created again.
            if (!_instance)
            {
                //1. 하이어라키에서 싱글톤 오브젝트를 찾는다.
                _instance = FindObjectOfType(typeof(SceneManager_R)) as SceneManager_R;

                //2. 못 찾으면.. 생성한다.
                if (!_instance)
                {
                    // A manager created here gets no inspector setup, and Awake still runs on
                    // AddComponent, so it persists across loads too.
                    var obj = new GameObject("SceneManager");
                    _instance = obj.AddComponent<SceneManager_R>();
                }
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // Keeps this object alive across scene loads. A second copy placed in a later scene would
        // also persist.
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        // Toggling before forcing true makes the fullscreen request change value, so it is applied
        // even when the flag already reads true.
        Screen.fullScreen = !Screen.fullScreen;
        Screen.fullScreen = true;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Only on resume, since the platform may drop fullscreen while the app is in the
        // background.
        if (!pauseStatus)
        {
            Screen.fullScreen = true;
        }
    }

    /// <summary>
    /// 메인 씬으로 이동 //
    /// </summary>
    public void MainScene()
    {
        SceneManager.LoadScene("Main_R");
    }

    /// <summary>
    /// 에피소드 선택 씬으로 이동 //
    /// </summary>
    public void EpisodeSelectScene()
    {
        SceneManager.LoadScene("EpisodeSelect_R");
    }


    /// <summary>
    /// 설정 씬으로 이동 //
    /// </summary>
    public void SettingScene()
    {
        SceneManager.LoadScene("Setting_R");
    }

    /// <summary>
    /// 리빌드(캐릭터 육성) 씬으로 이동 //
    /// </summary>
    public void ReBuildScene()
    {
        SceneManager.LoadScene("ReBuild_R");
    }

    /// <summary>
    /// 앨범 씬으로 이동 //
    /// </summary>
    public void AlbumScene()
    {
        SceneManager.LoadScene("Album_R");
    }

    /// <summary>
    /// 전곡 듣기 씬으로 이동 //
    /// </summary>
    public void FreePlayScene()
    {
        SceneManager.LoadScene("FreePlay_R");
    }

    /// <summary>
    /// 곡 선택 씬으로 이동 //
    /// </summary>
    public void MusicSelectScene()
    {
        SceneManager.LoadScene("MusicSelect_R");
    }

    /// <summary>
    /// 스토리 플레이 씬으로 이동 //
    /// </summary>
    public void StoryPlay()
    {
        SceneManager.LoadScene("StoryReader_R");
    }

    /// <summary>
    /// 게임 씬으로 이동 //
    /// </summary>
    public void InGameScene()
    {
        SceneManager.LoadScene("InGame_R");
    }

    /// <summary>
    /// 결과창 씬으로 이동 //
    /// </summary>
    public void ResultScene()
    {
        SceneManager.LoadScene("Result_R");
    }



}
