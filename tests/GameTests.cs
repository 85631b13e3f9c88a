/*
 * Plays the game end to end through Game and checks its scenes, progress data, ads, purchases,
 * data file and array helpers. The constructor builds a fresh Game for each test and captures
 * console output in log, where the ad and purchase messages are read. Parallel runs are off
 * because the scene list, the store controller and PaysForTests are static.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the game as the start joins it: the example builds the scenes and taps the buttons.
public class GameTests
{
    private readonly StringWriter log = new StringWriter();
    private readonly Game game;
    private readonly DataController data;

    public GameTests()
    {
        // Set before Game is built, so every line Debug.Log writes in the test, start-up included,
        // collects in log.
        Console.SetOut(log);
        // The store controller is static; a new game must initialize its own.
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        game = new Game();
        data = UnityEngine.Object.FindObjectOfType<DataController>();
    }

    /// <summary>
    /// The test DataController unlocks at start, and the one every Practice(0) here works on.
    /// </summary>
    private TestData Test => data.dataResults.PracticeTests[0];

    /// <summary>
    /// Takes the last root of the active scene that is not kept; Find then follows the path names,
    /// as in "panelStatus/txtTitle".
    /// </summary>
    private static T Get<T>(string path) => SceneManager.GetActiveScene().GetRootGameObjects().Last().transform.Find(path).GetComponent<T>();

    // The button of the right answer to the question on screen.
    private int Right()
    {
        string shown = Get<Text>("txtQuestion").text;
        // Looks the shown text up in both kinds of question; the answer's index is also its
        // button's name under panelAnswers.
        QuestionData question = data.data.RoadSigns.Concat(data.data.RulesOfTheRoad).First(q => q.TxtQuestion == shown);
        return Array.FindIndex(question.Answers, answer => answer.IsCorrect);
    }

    /// <summary>
    /// A wrong tap goes to the next of the four buttons: with the right answer at 3 it taps (3 + 1)
    /// % 4 = 0; the assert fails when nothing can be tapped.
    /// </summary>
    private void Answer(bool right) => Assert.True(game.Click(((Right() + (right ? 0 : 1)) % 4).ToString()));

    [Fact]
    public void StartOpensHomeScene()
    {
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PracticeMarksRightAndWrongAnswers()
    {
        game.Practice(0);
        Assert.Equal("New", Get<Text>("panelStatus/txtTitle").text);
        Answer(true);
        Assert.Equal(TestData.questionStatus.Practiced, Test.questions[0]);
        Assert.Equal(39, Test.remainingQuestions);
        Assert.Contains(">39<", Get<Text>("btnNext/Text").text);

        Assert.True(game.Click("btnNext"));
        int right = Right();
        Answer(false);
        Assert.Equal(TestData.questionStatus.NeedPractice, Test.questions[1]);
        Assert.Equal(new Color32(46, 204, 113, 255), Get<Image>("panelAnswers/" + right).color);
        Assert.Single(data.dataResults.MissedQuestions);
    }

    [Fact]
    public void PracticeSkipsPracticedQuestionsWrapsAndCompletesTheLevel()
    {
        game.Practice(0);
        Answer(false);
        // Question 0 was answered wrong and questions 1 to 39 right, so only question 0 is not
        // Practiced.
        for (int i = 1; i < 40; i++)
        {
            game.Click("btnNext");
            Answer(true);
        }
        game.Click("btnNext");
        Assert.Equal(0, Test.checkpoint);
        Assert.Equal("Reviewing", Get<Text>("panelStatus/txtTitle").text);
        Answer(false);
        Assert.Single(data.dataResults.MissedQuestions);

        game.Click("btnNext");
        Assert.Equal(0, Test.checkpoint);
        Answer(true);
        // This right answer takes remainingQuestions from 1 to 0, and the next button then shows
        // the unlock text.
        Assert.Equal("You just unlocked next level! Nice job :)", Get<Text>("btnNext/Text").text);
        game.Click("btnNext");
        Assert.Equal(TestData.LevelStatus.Complete, Test.levelStatus);
        Assert.Equal("Tests", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void QuittingShowsTheInterstitialUnlessAdsAreRemoved()
    {
        game.Practice(0);
        Assert.True(game.Click("btnQuit"));
        Assert.Contains("interstitial shown", log.ToString());
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);

        data.dataResults.RemoveAds = true;
        game.Quiz();
        log.GetStringBuilder().Clear();
        Assert.True(game.Click("btnClose"));
        Assert.DoesNotContain("interstitial", log.ToString());
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(32, "Congrats! Here is your answers..")]
    [InlineData(31, "Need more practice! \n Better luck next time. ")]
    public void QuizScoresFortyAnswers(int right, string status)
    {
        // The two cases put the pass line between 31 and 32 right answers out of 40.
        game.Quiz();
        // The timer is read after 75 seconds of waiting and forty answers that take no time; 01:15
        // is expected.
        game.Wait(75);
        for (int i = 0; i < 40; i++)
        {
            Answer(i < right);
        }
        Assert.Equal(right + "/40", Get<Text>("panelScore/txtScore").text);
        Assert.Equal("01:15", Get<Text>("panelScore/txtTimeLeft").text);
        Assert.Equal(status, Get<Text>("panelScore/txtStatus").text);
        // Each wrong answer adds one missed question: 40 - 32 = 8 in the passing case.
        Assert.Equal(40 - right, data.dataResults.MissedQuestions.Count);
    }

    [Fact]
    public void QuizEndsWhenTimeRunsOutAndReviewsAnAnswer()
    {
        game.Quiz();
        int right = Right();
        Answer(false);
        // 1800 seconds runs the quiz timer out with 39 questions left unanswered.
        game.Wait(1800);
        Assert.Equal("iconIncorrect", Get<Image>("panelScore/Scroll View/Viewport/Content/0/imgStatus").sprite.name);
        // Questions left unanswered score wrong too.
        Assert.Equal("0/40", Get<Text>("panelScore/txtScore").text);
        Assert.Equal(40, data.dataResults.MissedQuestions.Count);

        // Tapping review row 0 reopens its question with the right answer and the wrongly tapped
        // one coloured; afterwards nothing named 0 can be tapped.
        Assert.True(game.Click("0"));
        Assert.Equal(new Color32(46, 204, 113, 255), Get<Image>("panelAnswers/" + right).color);
        Assert.Equal(new Color32(231, 76, 60, 255), Get<Image>("panelAnswers/" + (right + 1) % 4).color);
        Assert.False(game.Click("0"));
    }

    [Fact]
    public void RemoveAdsIsBoughtOnlyWhenTheStorePays()
    {
        Purchaser purchaser = UnityEngine.Object.FindObjectOfType<Purchaser>();
        purchaser.BuyNoAds();
        Assert.Contains("OnPurchaseFailed", log.ToString());
        Assert.False(data.dataResults.RemoveAds);

        // PaysForTests is static, so finally resets it for later tests even if BuyNoAds throws.
        UnityPurchasing.PaysForTests = true;
        try
        {
            purchaser.BuyNoAds();
        }
        finally
        {
            UnityPurchasing.PaysForTests = false;
        }
        Assert.True(data.dataResults.RemoveAds);
        log.GetStringBuilder().Clear();
        game.Practice(0);
        Assert.DoesNotContain("banner", log.ToString());
    }

    [Fact]
    public void DataFileHoldsTwentyQuestionsOfEachKindWithOneRightAnswerInFour()
    {
        foreach (QuestionData[] kind in new[] { data.data.RoadSigns, data.data.RulesOfTheRoad })
        {
            Assert.Equal(20, kind.Length);
            Assert.All(kind, question => Assert.Single(question.Answers, answer => answer.IsCorrect));
            Assert.All(kind, question => Assert.Equal(4, question.Answers.Length));
        }
        Assert.All(data.data.RoadSigns, question => Assert.NotEmpty(question.ImgQuestion));
    }

    [Fact]
    public void DeepCloneSharesNoAnswerWithTheOriginal()
    {
        QuestionData[] copy = data.data.DeepClone(data.data.RoadSigns);
        Assert.Equal(data.data.RoadSigns[0].ToString(), copy[0].ToString());
        // Flipping the copy's first answer changes only the copy's ToString, so no AnswerData is
        // shared.
        copy[0].Answers[0].IsCorrect = !copy[0].Answers[0].IsCorrect;
        Assert.NotEqual(data.data.RoadSigns[0].ToString(), copy[0].ToString());
    }

    [Fact]
    public void ArrayHelpersTakeHalfFromEachSet()
    {
        int[] first = Enumerable.Range(0, 10).ToArray();
        int[] second = Enumerable.Range(10, 10).ToArray();
        // Index 2 and length 6 take 6 / 2 = 3 items from each array, starting at 2: 2, 3, 4 and
        // 12, 13, 14.
        Assert.Equal(new[] { 2, 3, 4, 12, 13, 14 }, first.SubArray(second, 2, 6));
        int[] picked = first.RandomArray(second, 8);
        // Intersect counts distinct values, so 4 also shows that each half holds no repeats.
        Assert.Equal(4, picked.Take(4).Intersect(first).Count());
        Assert.Equal(4, picked.Skip(4).Intersect(second).Count());
    }
}
