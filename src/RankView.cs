/*
 * Lists saved results as text with the last stored entry first. It can also clear them all and
 * save the change through the setting callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankView : BaseView
{
    [SerializeField]
    Text rankText;

    public override void Show(SettingModel model, SettingCallback settingCallback, ActionCallback dismissCallback)
    {
        base.Show(model, settingCallback, dismissCallback);
        InitUIData();
    }
    void InitUIData()
    {
        string text = "";
        if (model.ranks.list != null && model.ranks.list.Count > 0)
        {
            text += i18n.T("时间     扰码\n");
            // Walks backwards so the last stored entry appears at the top. Times show two
            // decimals, and a missing code shows a translated placeholder.
            for (int i = model.ranks.list.Count - 1; i >= 0; i--)
            {
                JSONRank rank = model.ranks.list[i];
                text += string.Format("{0:0.00}       {1}\n", rank.time, !string.IsNullOrEmpty(rank.code) ? rank.code : i18n.T("无"));
            }
        } else {
            text += i18n.T("当前并无记录");
        }
        rankText.text = text;
        ResizeContentView();
    }

    #region Rank
    public void OnRankCancelButtonClick()
    {
        Dismiss();
    }
    public void OnRankDeleteButtonClick()
    {
        // Clears every record; the callback then stores the empty list and the text is rebuilt.
        model.ranks.list.Clear();
        settingCallback(model);
        InitUIData();
    }
    #endregion

}
