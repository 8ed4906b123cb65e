/*
 * Plays the touch sound, then switches to the main scene.
 */
using UnityEngine;

public class StartUIManager : MonoBehaviour
{
    public void OnChangeScene()
    {
        SoundManager_R.Instance.PlayTouchBGS();
        SceneManager_R.Instance.MainScene();
    }
}
