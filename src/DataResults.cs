/*
 * The player's progress: ad removal, one TestData per practice test, missed questions.
 */
using System.Collections.Generic;

[System.Serializable]
public class DataResults
{
    public bool RemoveAds;
    public TestData[] PracticeTests;
    public List<QuestionData> MissedQuestions = new List<QuestionData>();
}
