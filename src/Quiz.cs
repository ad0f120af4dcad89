/*
 * Data asset listing a quiz's questions; Score turns a map of questions to chosen answers into a
 * whole percentage.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "newQuiz", menuName = "App Data/new quiz", order = 4)]
public class Quiz : ScriptableObject
{
    public string title;
    public List<Question> questions;

    public int Score(Dictionary<Question, List<Answer>> userAnswers)
    {
        var goodQuestionCount = 0;
        foreach(var question in userAnswers.Keys)
        {
            goodQuestionCount += question.Correct(userAnswers[question])? 1 : 0;
        }

        // Questions missing from the map count as wrong; 2 right out of 3 gives 66.67, which is
        // truncated to 66.
        return (int) ((goodQuestionCount / (float) questions.Count) * 100);
    }
}
