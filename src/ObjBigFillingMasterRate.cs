/*
 * Extends the filling gauge with a best score, a last play date and a row of stars for the current
 * stage. Open runs the base gauge setup, hides both captions and all stars, and then, outside
 * brush-up stages, shows each piece only when the stage has data for it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 大きい充填のゲージWidget
/// </summary>
public class ObjBigFillingMasterRate : ObjFillingMasterRate
{
    [SerializeField]
    TMPro.TMP_Text _bestScoreLabel;
    [SerializeField]
    TMPro.TMP_Text _lastPlayLabel;
    [SerializeField]
    TMPro.TMP_Text _bestScoreValueLabel;
    [SerializeField]
    TMPro.TMP_Text _lastPlayValueLabel;

    [SerializeField]
    Image[] _imageStars;
    

    public override void Open(int targetPercent,string subLabel)
    {
        base.Open(targetPercent, subLabel);

        CtrlQuestion ctrl = CtrlQuestion.GetInstance();
        _bestScoreLabel.gameObject.SetActive(false);
        _lastPlayLabel.gameObject.SetActive(false);

        clearStar();

        //レベル1だったら表示しない
        if (!ctrl.IsBrushUpStage())
        {
            // A score of 0 or less counts as no record, so the best score caption stays hidden.
            int score = ctrl.GetStagePlayInfoHighScore();
            if(0 < score)
            {
                _bestScoreLabel.gameObject.SetActive(true);
                _bestScoreValueLabel.text = score.ToString();
            }

            string playDate = ctrl.GetStagePlayInfoLastPlayDate();
            if(string.Empty != playDate)
            {
                _lastPlayLabel.gameObject.SetActive(true);
                _lastPlayValueLabel.text = playDate;
            }

            
            int starNum = CtrlQuestion.GetInstance().GetStagePlayInfoMaxStarNum(ctrl.CurrentStageId);
            setStar(starNum);
        }

    }

    /// <summary>
    /// Shows the first starNum images and hides the rest; with three images, starNum 2 shows
    /// indices 0 and 1, 0 or less shows none, and anything above 3 shows all three.
    /// </summary>
    private void setStar(int starNum)
    {
        for(int i= 0;i< _imageStars.Length;i++)
        {
            if(i < starNum)
            {
                _imageStars[i].gameObject.SetActive(true);
            }
            else
            {
                _imageStars[i].gameObject.SetActive(false);
            }
        }
    }

    private void clearStar()
    {
        for (int i = 0; i < _imageStars.Length; i++)
        {
            _imageStars[i].gameObject.SetActive(false);
        }
    }

}
