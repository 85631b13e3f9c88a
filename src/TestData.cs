[System.Serializable]
public class TestData
{
    public enum questionStatus { New, NeedPractice, Practiced }
    public enum LevelStatus { Locked, Unlocked, Complete }

    public questionStatus[] questions = new questionStatus[40];
    public int checkpoint;
    // The test is mastered when all 40 questions are Practiced.
    public int remainingQuestions = 40;
    public LevelStatus levelStatus;
}
