/*
 * Editor-creatable assets that each wrap one stage table, one for question mode and one for
 * writing mode.
 */
using UnityEngine;


[CreateAssetMenu]
public class ScriptableObjectQuestionData : ScriptableObject {
    public CtrlQuestion.QuestionStages dataStages;
}
[CreateAssetMenu]
public class ScriptableObjectQuestionWritingModeData : ScriptableObject {
    public CtrlWritingMode.WritingModeStages dataStages;
}
