using System.IO;
using System.Runtime.Serialization;

[System.Serializable]
public class GameData
{
    public QuestionData[] RoadSigns;
    public QuestionData[] RulesOfTheRoad;

    // Copies private fields too, so the copy shares no AnswerData with the original.
    public T DeepClone<T>(T obj)
    {
        DataContractSerializer serializer = new DataContractSerializer(typeof(T));
        using (MemoryStream stream = new MemoryStream())
        {
            serializer.WriteObject(stream, obj);
            stream.Position = 0;
            return (T)serializer.ReadObject(stream);
        }
    }
}
