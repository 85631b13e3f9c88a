/*
 * Runs one practice test screen. Start finds the scene's SceneController, DataController and
 * AdmobAds, builds the question list and then calls SetQuestion. SetQuestion shows the question at
 * the saved checkpoint and colours the progress slider. The answer buttons call CheckQuestion,
 * which records Practiced or NeedPractice and locks the buttons, and the next button calls
 * NextQuestion to move the checkpoint on. Progress is read from and written to
 * dataController.dataResults.PracticeTests[CurrentTest], so the checkpoint, each question's status
 * and the remaining count are held there rather than on this component. When remainingQuestions
 * reaches zero, NextQuestion marks the test Complete, unlocks the following test if there is one
 * and fades to the Tests scene.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;
using MyBox;
using System;

public class PracticeTest : MonoBehaviour
{
    SceneController sceneController;
    DataController dataController;
    AdmobAds admobAds;


    [SerializeField] private Text txtQuestion, txtDesc;
    [SerializeField] private Image imgQuestion;
    [SerializeField] private Button btnNext, btnQuit;
    [SerializeField] private GameObject panelAnswers, panelStatus, panelSlider, panelModel;
    AudioSource audioSource;


    /// <summary>
    /// Answer buttons found under panelAnswers. Each button's name is parsed as an index into the
    /// current question's Answers, while SetQuestion fills the texts by position, so the names must
    /// be 0, 1, 2 and so on in child order.
    /// </summary>
    Button[] buttons;
    bool isSerieActive;
    /// <summary>
    /// Questions for this test, indexed by the saved checkpoint, which NextQuestion keeps between 0
    /// and 39.
    /// </summary>
    QuestionData[] questions;



    void Start()
    {
        sceneController = FindObjectOfType<SceneController>();
        dataController = FindObjectOfType<DataController>();
        admobAds = FindObjectOfType<AdmobAds>();
        // Ads run only when RemoveAds is false. A banner that is already showing is destroyed
        // first, and then a fresh one is requested for this screen.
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
        // The arguments are CurrentTest * 20 and 40. The 40 matches the wrap limit in
        // NextQuestion.
        questions = dataController.data.RoadSigns.SubArray(dataController.data.RulesOfTheRoad, dataController.CurrentTest * 20, 40);
        // This must run after buttons and questions are assigned, since SetQuestion reads both.
        SetQuestion();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Repaints each slider dot from the saved statuses, finding each dot by a child name equal to
    /// its question index. New questions are not repainted here; SetQuestion paints only the
    /// current dot for that status.
    /// </summary>
    void SetSlider()
    {
        for (int i = 0; i < dataController.dataResults.PracticeTests[dataController.CurrentTest].questions.Length; i++)
        {
            switch (dataController.dataResults.PracticeTests[dataController.CurrentTest].questions[i])
            {
                case (TestData.questionStatus.NeedPractice):
                    panelSlider.transform.Find(i.ToString()).GetComponent<Image>().color = new Color32(231, 76, 60, 255);
                    break;
                case (TestData.questionStatus.Practiced):
                    panelSlider.transform.Find(i.ToString()).GetComponent<Image>().color = new Color32(39, 197, 97, 255);
                    break;
            }
        }
    }

    void SetQuestion()
    {
        SetSlider();
        // The checkpoint is the saved position in this test, so reopening the test resumes at the
        // same question.
        txtQuestion.text = questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint].TxtQuestion;
        txtDesc.text = questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint].TxtDescQuestion;

        // ImgQuestion holds a sprite name under Resources/RoadSigns. With none, the image is
        // hidden so the previous question's sprite is not shown.
        if (string.IsNullOrEmpty(questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint].ImgQuestion))
        {
            imgQuestion.gameObject.SetActive(false);
        } else
        {
            imgQuestion.gameObject.SetActive(true);
            imgQuestion.sprite = Resources.Load("RoadSigns/" + questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint].ImgQuestion, typeof(Sprite)) as Sprite;
        }

        // The status panel reflects the saved state, and New and NeedPractice each get their own
        // colour, title and icon.
        if (dataController.dataResults.PracticeTests[dataController.CurrentTest].questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint] == TestData.questionStatus.New)
        {

            panelSlider.transform.Find(dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint.ToString()).GetComponent<Image>().color = new Color32(21, 168, 255, 255);
            panelStatus.GetComponent<Image>().color = new Color32(21, 168, 255, 50);
            panelStatus.transform.Find("txtTitle").GetComponentInChildren<Text>().text = "New";
            panelStatus.transform.Find("txtTitle").GetComponentInChildren<Text>().color = new Color32(21, 168, 255, 255);
            panelStatus.transform.Find("txtDesc").GetComponentInChildren<Text>().text = "Choose the best answer.";
            panelStatus.transform.Find("imgIcon").GetComponentInChildren<Image>().sprite = Resources.Load("iconQuestion", typeof(Sprite)) as Sprite;


        }
        else if (dataController.dataResults.PracticeTests[dataController.CurrentTest].questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint] == TestData.questionStatus.NeedPractice)
        {

            panelSlider.transform.Find(dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint.ToString()).GetComponent<Image>().color = new Color32(245, 197, 8, 255);
            panelStatus.GetComponent<Image>().color = new Color32(245, 197, 8, 50);
            panelStatus.transform.Find("txtTitle").GetComponentInChildren<Text>().text = "Reviewing";
            panelStatus.transform.Find("txtTitle").GetComponentInChildren<Text>().color = new Color32(245, 197, 8, 255);
            panelStatus.transform.Find("txtDesc").GetComponentInChildren<Text>().text = "You got this wrong last time.";
            panelStatus.transform.Find("imgIcon").GetComponentInChildren<Image>().sprite = Resources.Load("iconWarning", typeof(Sprite)) as Sprite;


        }
        else if (dataController.dataResults.PracticeTests[dataController.CurrentTest].questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint] == TestData.questionStatus.Practiced)
        {
            // A mastered question is skipped by advancing the checkpoint. While remainingQuestions
            // is above zero, NextQuestion calls SetQuestion again for the following question.
            NextQuestion();
        }
        panelStatus.GetComponent<Animation>().Play("panelStatus");

        

        // Shuffles the stored Answers array in place, so the question data itself is reordered.
        // CheckQuestion indexes that same array, so it sees the same order as the button texts.
        ShuffleAnswers(questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint].Answers);
        int index = 0;
        foreach (Button btn in buttons)
        {
            // Fills the buttons in enumeration order, so the question needs at least as many
            // answers as there are buttons.
            btn.GetComponentInChildren<Text>().text = questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint].Answers[index].TxtAnswer;
            index++;
        }

        // Quit is offered while a question is unanswered; CheckQuestion hides it again.
        btnQuit.gameObject.SetActive(true);

    }

    /// <summary>
    /// Handler shared by all answer buttons. It reads the clicked button from the EventSystem
    /// selection rather than from a parameter.
    /// </summary>
    public void CheckQuestion()
    {
        
        GameObject buttonPressed = EventSystem.current.currentSelectedGameObject;

        if (buttonPressed != null)
        {
            // The button name is the answer index. For example, a button named "2" checks
            // Answers[2] of the shuffled array.
            if (questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint].Answers[int.Parse(buttonPressed.name)].IsCorrect)
            {
                // Only a correct answer lowers remainingQuestions. The status becomes Practiced,
                // so SetQuestion skips this question from then on.
                dataController.dataResults.PracticeTests[dataController.CurrentTest].remainingQuestions--;
                dataController.dataResults.PracticeTests[dataController.CurrentTest].questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint] = TestData.questionStatus.Practiced;

                panelSlider.transform.Find(dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint.ToString()).GetComponent<Image>().color = new Color32(39, 197, 97, 255);
                panelStatus.GetComponent<Image>().color = new Color32(39, 197, 97, 50);
                panelStatus.transform.Find("txtTitle").GetComponentInChildren<Text>().text = "Correct";
                panelStatus.transform.Find("txtTitle").GetComponentInChildren<Text>().color = new Color32(39, 197, 97, 255);
                panelStatus.transform.Find("txtDesc").GetComponentInChildren<Text>().text = "You won't see this question.";
                panelStatus.transform.Find("imgIcon").GetComponentInChildren<Image>().sprite = Resources.Load("iconCorrect", typeof(Sprite)) as Sprite;
                panelStatus.GetComponent<Animation>().Play("panelStatus");

                buttonPressed.GetComponentInChildren<Image>().color = new Color32(46, 204, 113, 255);
                audioSource.clip = Resources.Load("SFX/Correct", typeof(AudioClip)) as AudioClip;
                audioSource.Play();



            }
            else
            {
                panelModel.SetActive(true);
                // A wrong answer leaves remainingQuestions unchanged. The question stays in
                // rotation as NeedPractice and returns once the checkpoint wraps.
                dataController.dataResults.PracticeTests[dataController.CurrentTest].questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint] = TestData.questionStatus.NeedPractice;
                panelSlider.transform.Find(dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint.ToString()).GetComponent<Image>().color =  new Color32(231, 76, 60, 255);
                panelStatus.GetComponent<Image>().color = new Color32(231, 76, 60, 50);
                panelStatus.transform.Find("txtTitle").GetComponentInChildren<Text>().text = "Incorrect";
                panelStatus.transform.Find("txtTitle").GetComponentInChildren<Text>().color = new Color32(231, 76, 60, 255);
                panelStatus.transform.Find("txtDesc").GetComponentInChildren<Text>().text = "You'll see this question again.";
                panelStatus.transform.Find("imgIcon").GetComponentInChildren<Image>().sprite = Resources.Load("iconIncorrect", typeof(Sprite)) as Sprite;
                panelStatus.GetComponent<Animation>().Play("panelStatus");
                // Paints the correct answer's button, so it shows alongside the pressed wrong
                // choice painted just below.
                RightQuestion();
                buttonPressed.GetComponentInChildren<Image>().color = new Color32(231, 76, 60, 255);
                audioSource.clip = Resources.Load("SFX/Incorrect", typeof(AudioClip)) as AudioClip;
                audioSource.Play();
                // The check uses ==, which compares QuestionData references, so the same question
                // object is added to MissedQuestions only once.
                bool contains = dataController.dataResults.MissedQuestions.Any(item => item == questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint]);

                if (!contains)
                {
                    dataController.dataResults.MissedQuestions.Add(questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint]);
                } 
            }           
            btnQuit.gameObject.SetActive(false);
            btnNext.gameObject.SetActive(true);
            // Rich text shows the remaining count; with 12 left it reads "Master 12 more questions
            // to unlock next level." At zero, the text is replaced just below.
            btnNext.GetComponentInChildren<Text>().text = "Master <size=40><color=#00395EFF>" + dataController.dataResults.PracticeTests[dataController.CurrentTest].remainingQuestions + "</color></size> more questions to unlock next level.";
            if (dataController.dataResults.PracticeTests[dataController.CurrentTest].remainingQuestions == 0)
            {
                btnNext.GetComponentInChildren<Text>().text = "You just unlocked next level! Nice job :)";
            }
            // Locks all answers so only the next button moves on. SetButtonsToDefault unlocks them
            // again.
            DisableButtons();

        } else
        {
            Debug.Log("currentSelectedGameObject is null");
        }


    }

    public void NextQuestion()
    {
        {
            panelModel.SetActive(false);
            // Advances the saved checkpoint, wrapping from 39 back to 0 so NeedPractice questions
            // come round again.
            dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint++;
            if (dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint >= 40)
            {
                dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint = 0;
            }
            btnNext.gameObject.SetActive(false);

            // While questions remain, this resets the buttons' colours and interactivity before
            // loading the next question.
            if (questions.Length >= dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint && dataController.dataResults.PracticeTests[dataController.CurrentTest].remainingQuestions > 0)
            {
                
                audioSource.clip = Resources.Load("SFX/btnNext", typeof(AudioClip)) as AudioClip;
                audioSource.Play();
                SetButtonsToDefault();
                

                SetQuestion();
            }
            else if (dataController.dataResults.PracticeTests[dataController.CurrentTest].remainingQuestions == 0)
            {
                audioSource.clip = Resources.Load("SFX/Success", typeof(AudioClip)) as AudioClip;
                audioSource.Play();
                // Completion is written into the shared results before the scene changes. The next
                // test is unlocked only if it exists, so finishing the last test only marks it
                // Complete.
                dataController.dataResults.PracticeTests[dataController.CurrentTest].levelStatus = TestData.LevelStatus.Complete;

                if (dataController.CurrentTest + 1 < dataController.dataResults.PracticeTests.Count())
                {
                    dataController.dataResults.PracticeTests[dataController.CurrentTest + 1].levelStatus = TestData.LevelStatus.Unlocked;
                }

                sceneController.GoFade("Tests");
            }
        }
    }

    public void RightQuestion()
    {
        foreach (Button btn in buttons)
        {
            // Checks each button's name as an answer index; every button whose answer is marked
            // correct gets painted.
            if (questions[dataController.dataResults.PracticeTests[dataController.CurrentTest].checkpoint].Answers[int.Parse(btn.name)].IsCorrect)
            {
                btn.GetComponentInChildren<Image>().color = new Color32(46, 204, 113, 255);
            }
        }
    }

    public void SetButtonsToDefault()
    {
        foreach (Button btn in buttons)
        {
            btn.GetComponentInChildren<Image>().color = new Color32(250, 250, 250, 255);
            btn.interactable = true;
            // Clearing the selection keeps the last clicked button from staying selected for the
            // next question.
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    public void DisableButtons()
    {
        // Reads the buttons from panelAnswers again before locking them.
        buttons = panelAnswers.GetComponentsInChildren<Button>();
        foreach (Button btn in buttons)
        {
            btn.interactable = false;
        }
    }
    /// <summary>
    /// Fisher-Yates shuffle. Random.Range with int arguments excludes the upper bound, so r falls
    /// in t..Length-1 and each slot swaps with itself or a later one; with 4 answers at t = 3, r is
    /// always 3.
    /// </summary>
    public void ShuffleAnswers(AnswerData[] texts)
    {
        for (int t = 0; t < texts.Length; t++)
        {
            AnswerData tmp = texts[t];
            int r = UnityEngine.Random.Range(t, texts.Length);
            texts[t] = texts[r];
            texts[r] = tmp;
        }
    }

    /// <summary>
    /// Shows an interstitial only for users without RemoveAds, then fades back to HomeScene.
    /// </summary>
    public void QuitTest() {
        if (!dataController.dataResults.RemoveAds)
        {
            admobAds.ShowInterstitial();
        }
       
        sceneController.GoFade("HomeScene");
    }
}
