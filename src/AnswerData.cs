/*
 * One answer choice: its text and whether it is right, kept in SerializeField private fields
 * behind plain properties; ToString joins them with a colon, such as "Stop:True".
 */
using UnityEngine;

[System.Serializable]
public class AnswerData
{
    [SerializeField] private string _txtAnswer;
    [SerializeField] private bool _isCorrect;

    public string TxtAnswer
    {
        get
        {
            return _txtAnswer;
        }
        set
        {
            _txtAnswer = value;
        }
    }

    public bool IsCorrect
    {
        get
        {
            return _isCorrect;
        }
        set
        {
            _isCorrect = value;
        }
    }

    public override string ToString()
    {
        return _txtAnswer + ":" + _isCorrect;
    }
}
