/*
 * Runs a 40-question timed quiz with a 30-minute countdown. Start draws the questions and makes an
 * answer copy, Update counts down, and CheckQuestion records each pick in the copy and moves on.
 * After the last question, or when time runs out, ShowScore compares the two arrays, builds one
 * review entry per question, saves missed questions and shows the result. Tapping an entry calls
 * RightQuestion, which shows that question read-only with the correct and chosen answers colored.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class TimedQuiz : MonoBehaviour
{
    public GameObject prefab;

    AdmobAds admobAds;
    SceneController sceneController;
    DataController dataController;

    [SerializeField] private Text txtQuestion;
    [SerializeField] private Text txtScore;
    [SerializeField] private Text txtTimeLeft;
    [SerializeField] private Text txtStatus;
    [SerializeField] private Image imgQuestion;
    [SerializeField] private Button btnQuestionCounter, btnTimer, btnClose, btnReturn;
    [SerializeField] private GameObject panelAnswers;
    [SerializeField] private GameObject panelScore;

    private AudioSource audioSource;
    private Button[] buttons;
    private int questionIndex;
    private int correctCounter;
    private int incorrectCounter;
    /// <summary>
    /// Seconds remaining while the quiz runs; ShowScore changes it to seconds elapsed. It is
    /// static, so every instance shares it.
    /// </summary>
    private static float timeLeft;

    private QuestionData[] timedQuizQuestions;
    private QuestionData[] resultTimedQuizQuestions;

    // variables to control actions in the serie
    private bool isSerieActive;

    // Start is called before the first frame update
    void Start()
    {
        isSerieActive = true;

        sceneController = FindObjectOfType<SceneController>();
        dataController = FindObjectOfType<DataController>();
        admobAds = FindObjectOfType<AdmobAds>();

        // The old banner is destroyed before a new one is requested, so only one banner exists.
        if (!dataController.dataResults.RemoveAds)
        {
            if (admobAds.bannerViewShowed)
            {
                admobAds.DestroyBannerAd();
            }
            admobAds.RequestBanner();
        }

        audioSource = GetComponent<AudioSource>();

        buttons = panelAnswers.GetComponentsInChildren<Button>();
        questionIndex = 0;
        // 1800 seconds is 30 minutes, shown as 30:00.
        timeLeft = 1800;

        // Set parameters for timed quiz
        timedQuizQuestions = dataController.data.RoadSigns.RandomArray<QuestionData>(dataController.data.RulesOfTheRoad, 40);
        // Answers are recorded on this deep copy by moving its IsCorrect flags, so the original
        // keeps the real correct answers for scoring and review. The copy starts with no answer
        // picked, so a question left unanswered when time runs out scores wrong.
        resultTimedQuizQuestions = dataController.data.DeepClone<QuestionData[]>(timedQuizQuestions);
        foreach (QuestionData question in resultTimedQuizQuestions)
        {
            foreach (AnswerData answer in question.Answers)
            {
                answer.IsCorrect = false;
            }
        }

        SetQuestion();

    }

    // Update is called once per frame
    void Update()
    {
        if (isSerieActive)
        {
            // timer started
            if (timeLeft > 1)
            {
                // The display is computed before the decrement, so it lags one frame: at 125.4 it
                // shows 02:05.
                int seconds = (int)(timeLeft % 60);
                int minutes = ((int)(timeLeft / 60)) % 60;

                timeLeft -= Time.deltaTime;
                btnTimer.GetComponentInChildren<Text>().text = string.Format("{0:00}:{1:00}", minutes, seconds);
            }
            else
            {
                // ShowScore sets isSerieActive to false, so this branch runs only once.
                ShowScore();
            }
        }
    }

    private void SetQuestion()
    {
        btnQuestionCounter.GetComponentInChildren<Text>().text = (questionIndex + 1).ToString() + "/40";
        txtQuestion.text = timedQuizQuestions[questionIndex].TxtQuestion;
        if (string.IsNullOrEmpty(timedQuizQuestions[questionIndex].ImgQuestion))
        {
            imgQuestion.gameObject.SetActive(false);
        }
        else
        {
            imgQuestion.gameObject.SetActive(true);
            imgQuestion.sprite = Resources.Load("RoadSigns/" + timedQuizQuestions[questionIndex].ImgQuestion, typeof(Sprite)) as Sprite;
        }

        int btnCounter = 0;
        // Buttons map to answers by child order, so each question needs at least as many answers
        // as there are buttons.
        foreach (Button btn in buttons)
        {
            btn.GetComponentInChildren<Text>().text = timedQuizQuestions[questionIndex].Answers[btnCounter].TxtAnswer;
            btnCounter++;
        }

    }

    public void ShowScore()
    {
        panelScore.SetActive(true);
        isSerieActive = false;

        // A question counts as correct when the ToString text of the original matches the answered
        // copy. Unanswered questions still have every flag cleared, so they do not match.
        for (int i = 0; i < timedQuizQuestions.Length; i++)
        {
            GameObject btnGameObject = Instantiate(prefab);

            // limit the string
            string txtQuestion = timedQuizQuestions[i].TxtQuestion;
            txtQuestion= txtQuestion.Length>45? txtQuestion.Substring(0, 45) + "..." : txtQuestion;

            // The index is stored in the object's name and parsed in the listener. A for-loop
            // variable is shared across iterations, so capturing i directly would give every
            // listener its final value.
            btnGameObject.name = i.ToString();
            btnGameObject.transform.Find("txtQuestion").GetComponent<Text>().text = txtQuestion;

            if (timedQuizQuestions[i].ToString().Equals(resultTimedQuizQuestions[i].ToString()))
            {
                btnGameObject.transform.Find("imgStatus").GetComponent<Image>().sprite = Resources.Load("iconCorrect", typeof(Sprite)) as Sprite;
                correctCounter++;
            }
            else
            {
                btnGameObject.transform.Find("imgStatus").GetComponent<Image>().sprite = Resources.Load("iconIncorrect", typeof(Sprite)) as Sprite;

                // The missed question is added only if no entry in the list is == to it, so a
                // question missed in several runs is not added twice.
                bool isExisted = (from item in dataController.dataResults.MissedQuestions
                                  where item == timedQuizQuestions[i]
                                  select item).Any();
                if (isExisted == false)
                {
                    dataController.dataResults.MissedQuestions.Add(timedQuizQuestions[i]);
                }
            }

            btnGameObject.transform.Find("imgQuestionOrder/txtOrder").GetComponent<Text>().text = (i + 1).ToString();
            btnGameObject.GetComponent<Button>().onClick.AddListener(() => RightQuestion(int.Parse(btnGameObject.name)));
            btnGameObject.GetComponent<Button>().onClick.AddListener(() => audioSource.PlayOneShot(Resources.Load("SFX/btnNext", typeof(AudioClip)) as AudioClip));

            btnGameObject.transform.SetParent(panelScore.transform.Find("Scroll View/Viewport/Content"), false);
        }
        txtScore.text = correctCounter.ToString() + "/40";

        // calculate time left
        timeLeft = 1800 - timeLeft;
        int seconds = (int)(timeLeft % 60);
        int minutes = ((int)(timeLeft / 60)) % 60;
        txtTimeLeft.text = string.Format("{0:00}:{1:00}", minutes, seconds);

        // 32 of 40 correct, or 80%, is the pass mark.
        if (correctCounter >= 32)
        {
            audioSource.PlayOneShot(Resources.Load("SFX/Success", typeof(AudioClip)) as AudioClip);
            txtStatus.text = "Congrats! Here is your answers..";
        }
        else
        {
            audioSource.PlayOneShot(Resources.Load("SFX/Fail", typeof(AudioClip)) as AudioClip);
            txtStatus.text = "Need more practice! \n Better luck next time. ";
        }
    }

    public void QuitQuiz()
    {
        SetButtonsToDefault();
        questionIndex = 0;
        if (!dataController.dataResults.RemoveAds)
        {
            admobAds.ShowInterstitial();
        }
        sceneController.GoFade("HomeScene");

    }

    

    /// <summary>
    /// The grey reset clears the review colors. Clearing the selection means CheckQuestion finds
    /// nothing selected until the player picks again.
    /// </summary>
    public void SetButtonsToDefault()
    {
        foreach (Button button in buttons)
        {
            button.GetComponentInChildren<Image>().color = new Color32(250, 250, 250, 255);

            //Re-enable the button and deselect it
            button.interactable = true;
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    private void DisableButtons()
    {
        foreach (Button button in buttons)
        {
            button.interactable = false;
        }
    }

    /// <summary>
    /// This is read-only review of one question. Button names hold answer indexes, and Return
    /// replaces Close for going back.
    /// </summary>
    public void RightQuestion(int index)
    {
        questionIndex = index;
        panelScore.SetActive(false);
        btnReturn.gameObject.SetActive(true);
        btnClose.gameObject.SetActive(false);

        btnQuestionCounter.GetComponentInChildren<Text>().text = (index + 1).ToString() + "/40";


        foreach (Button button in buttons)
        {
            // A wrong pick is shown red. The check below then colors the correct answer green in
            // either case, so a correct pick ends up green too.
            if (timedQuizQuestions[index].ToString().Equals(resultTimedQuizQuestions[index].ToString()))
            {
                if (timedQuizQuestions[index].Answers[int.Parse(button.name)].IsCorrect)
                {
                    button.GetComponentInChildren<Image>().color = new Color32(46, 204, 113, 255);
                }
            }
            else
            {
                if (resultTimedQuizQuestions[index].Answers[int.Parse(button.name)].IsCorrect)
                {
                    button.GetComponentInChildren<Image>().color = new Color32(231, 76, 60, 255);
                }
            }

            if (timedQuizQuestions[index].Answers[int.Parse(button.name)].IsCorrect)
            {
                button.GetComponentInChildren<Image>().color = new Color32(46, 204, 113, 255);
            }
        }

        // SetQuestion uses the questionIndex set above to load that question's text. The buttons
        // are then disabled so the review cannot change the saved answer.
        SetQuestion();
        DisableButtons();
    }
    public void ShuffleAnswers(AnswerData[] texts)
    {
        for (int i = 0; i < texts.Length; i++)
        {
            var tmp = texts[i];
            int randomIndex = UnityEngine.Random.Range(i, texts.Length);
            texts[i] = texts[randomIndex];
            texts[randomIndex] = tmp;
        }
    }

    /// <summary>
    /// All four flags are cleared first, so only the latest pick stays marked. This assumes each
    /// question has exactly four answers.
    /// </summary>
    public void SaveQuestion(int index)
    {
        for (int i = 0; i < 4; i++)
        {
            resultTimedQuizQuestions[questionIndex].Answers[i].IsCorrect = false;
        }
        resultTimedQuizQuestions[questionIndex].Answers[index].IsCorrect = true;


    }

    public void CheckQuestion()
    {
        // The selected object is the answer button the player tapped, and its name is the answer
        // index.
        GameObject go = EventSystem.current.currentSelectedGameObject;
        if (go != null)
        {
            // Before the last question, the pick is saved and the quiz advances. On the last
            // question, it is saved and the score is shown.
            if (questionIndex < timedQuizQuestions.Length - 1)
            {
                SaveQuestion(int.Parse(go.name));
                audioSource.clip = Resources.Load("SFX/btnNext", typeof(AudioClip)) as AudioClip;
                audioSource.Play();
                questionIndex++;
                SetQuestion();
            }
            else
            {
                SaveQuestion(int.Parse(go.name));
                ShowScore();
                Debug.Log("End");
            }
        }
        else
        {
            // With nothing selected, nothing is saved and the quiz stays on the same question.
            Debug.Log("currentSelectedGameObject is null");
        }
        // The reset always runs, so a new question starts with no highlighted or selected answer.
        SetButtonsToDefault();
    }
}
