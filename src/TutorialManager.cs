/*
 * Drives the in-game tutorial overlay. Initialize caches the animators and hides everything except
 * the canvas. Tick compares InGameManager_R's time with the next cue and, once it is reached,
 * fills the title and text, shows the hand, note and message box, plays the matching animations
 * and calls InGameManager_R's pause handler. OK hides the overlay and calls that handler again;
 * Skip calls InGameManager_R's restart.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance;
    public Text uiTutorialTitle;
    public Text uiTutorialMessage;
    public GameObject uiTutorialCanvas;
    public GameObject uiPauseButton;
    public GameObject uiPausedBackground;
    public GameObject uiTutorialMessageBox;
    public GameObject uiTutorialHand;
    public GameObject uiTutorialNote;
    Animator handAnimator;
    Animator noteAnimator;
    Animator messageboxAnimator;
    int tutorialState;
    /// <summary>
    /// tutorialState indexes both tables: row n appears once time reaches tutorialAppearTime[n], so
    /// the -1 cue shows the first row on the first Tick and the second row follows at 1.4.
    /// </summary>
    float[] tutorialAppearTime = { -1, 01.4f, 08.8f, 15.6f, 22.2f, 29.3f, 34.5f, 99.9f};
    string[,] tutorialText =
    {
        { "어서오세요!", "지금부터 트레블 스퀘어의 기본 조작방법을 소개해드리겠습니다." },
        { "일반 노트", "판정선에 가까이 왔을 때 터치를 하여 처리합니다." },
        { "확장 노트", "일반 노트보다 더욱 커졌습니다!\n일반 노트와 동일하게 터치하여 처리합니다." },
        { "롱 노트", "판정선에 가까이 왔을 때 꾹 누르고\n노트의 끝이 다 내려갈 때까지 유지합니다." },
        { "슬라이드 노트", "첫 노트를 꾹 누르고 다음 슬라이드 노트까지\n드래그하여 처리합니다." },
        { "스와이프 노트", "판정선에 가까이 왔을 때 노트의 방향에 맞게\n드래그하여 처리합니다." },
        { "이제부터 실전!", "튜토리얼이 끝났습니다.\n그럼 이제 본격적으로 해보도록 하죠!" },
    };

    /// <summary>
    /// Only the first copy sets instance; later ones leave it unchanged.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
            instance = this;
    }

    /// <summary>
    /// Must run before Tick, since AppearNextTutorial plays through the animators cached here.
    /// </summary>
    public void Initialize()
    {
        noteAnimator = uiTutorialNote.GetComponent<Animator>();
        handAnimator = uiTutorialHand.GetComponent<Animator>();
        messageboxAnimator = uiTutorialMessageBox.GetComponent<Animator>();
        uiTutorialHand.SetActive(false);
        uiTutorialNote.SetActive(false);
        uiTutorialCanvas.SetActive(true);
        uiTutorialMessageBox.SetActive(false);
        uiPauseButton.SetActive(false);
        uiPausedBackground.SetActive(false);
    }

    public void Tick()
    {
        if(InGameManager_R.instance.time >= tutorialAppearTime[tutorialState]){
            AppearNextTutorial();
        }
    }

    private void AppearNextTutorial(){
        InGameManager_R.instance.OnPauseButtonReleased();
        uiTutorialTitle.text = tutorialText[tutorialState, 0];
        uiTutorialMessage.text = tutorialText[tutorialState, 1];
        uiTutorialHand.SetActive(true);
        uiTutorialNote.SetActive(true);
        uiTutorialMessageBox.SetActive(true);
        messageboxAnimator.Play("Appear");
        // Hand and note clips are named by state, so state 3 plays "Tuto_3"; the increment after
        // them makes each cue fire once.
        handAnimator.Play("Tuto_" + tutorialState.ToString());
        noteAnimator.Play("Tuto_" + tutorialState.ToString());
        tutorialState++;
    }

    public void OnSkipReleased(){
        InGameManager_R.instance.OnRestartReleased();
    }

    public void OnOKReleased(){
        uiTutorialHand.SetActive(false);
        uiTutorialNote.SetActive(false);
        uiTutorialMessageBox.SetActive(false);
        InGameManager_R.instance.OnPauseButtonReleased();
    }
}
