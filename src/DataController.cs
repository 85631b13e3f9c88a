using UnityEngine;

public class DataController : MonoBehaviour
{
    public GameData data;
    public DataResults dataResults;

    // The practice test to open; the Tests scene's level buttons set it.
    public int CurrentTest { get; set; }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        TextAsset questions = Resources.Load("questions", typeof(TextAsset)) as TextAsset;
        data = JsonUtility.FromJson<GameData>(questions.text);

        // One practice test per 20 road signs; only the first is open at the start.
        dataResults = new DataResults();
        dataResults.PracticeTests = new TestData[data.RoadSigns.Length / 20];
        for (int i = 0; i < dataResults.PracticeTests.Length; i++)
        {
            dataResults.PracticeTests[i] = new TestData();
        }
        dataResults.PracticeTests[0].levelStatus = TestData.LevelStatus.Unlocked;
    }
}
