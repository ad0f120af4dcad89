/*
 * Data asset for a quiz question whose answers each carry a right flag and a ModelPOI.
 * AnswerForPOI maps a chosen POI back to its answer, and Correct grades a selection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "newQuestion", menuName = "App Data/new question", order = 5)]
public class Question : ScriptableObject
{
    public string text;
    public List<Answer> answers;

    public bool Correct(IEnumerable<Answer> answers)
    {
        // True only when every chosen answer is right and their count equals the number of right
        // answers; with two right answers, picking just one gives 1 ≠ 2 and false.
        return (answers.Aggregate(true, (isRight, answer) => isRight && answer.isRight) &&
                answers.Count() == answerCount);
    }

    public ModelPOI[] AnswerPOIs => (from a in answers select a.poi).ToArray();

    public Answer AnswerForPOI(ModelPOI poi)
    {
        foreach (var a in answers)
        {
            if (a.poi == poi)
            {
                return a;
            }
        }
        return null;

    }

    public bool IsMultipleChoice => answerCount > 1;

    int answerCount
    {
        get { return answers.Aggregate(0, (cumul, answer) => answer.isRight ? cumul + 1: cumul); }
    }
}

[System.Serializable]
public class Answer
{
    public bool isRight;
    public ModelPOI poi;
}
