/*
 * Serializable question record holding an image name, question text, description and answers. It
 * offers property access, reference-based equality, a debug string and a copy with its own answers
 * array.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class QuestionData 
{
    [SerializeField] private string _imgQuestion;
    [SerializeField] private string _txtQuestion;
    [SerializeField] private string _txtDescQuestion;
    [SerializeField] private AnswerData[] _answers;

    public QuestionData(string imgQuestion, string txtQuestion, string txtDescQuestion, AnswerData[] answers)
    {
        _imgQuestion = imgQuestion;
        _txtQuestion = txtQuestion;
        _txtDescQuestion = txtDescQuestion;
        _answers = answers;
    }

    public string ImgQuestion
    {
        get
        {
            return _imgQuestion;
        }
        set
        {
            _imgQuestion = value;
        }
    }

    public string TxtQuestion
    {
        get {
            return _txtQuestion;
        }
        set {
            _txtQuestion = value;
        }
    }

    public string TxtDescQuestion
    {
        get
        {
            return _txtDescQuestion;
        }
        set
        {
            _txtDescQuestion = value;
        }
    }

    public AnswerData[] Answers
    {
        get
        {
            return _answers;
        }
        set
        {
            _answers = value;
        }
    }

    /// <summary>
    /// Defers to object.Equals, so two questions are equal only when they are the same instance.
    /// </summary>
    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }
    public override string ToString()
    {
        return base.ToString() + "_txtQuestion: " + _txtQuestion.ToString() + string.Join(",", _answers.Select(x => x.ToString()).ToArray());
    }
    public virtual QuestionData Clone()
    {
        // Copies the fields, then gives the copy a new answers array, so shuffling the copy's
        // Answers leaves the original's order unchanged.
        QuestionData clone = (QuestionData)this.MemberwiseClone();
        clone._answers = (AnswerData[])this._answers.Clone();
        return clone;
    }
}
