/*
 * UI form for settings: the two overrides only defer to the base view, one handler opens the
 * privacy settings window of LGPersonalPrivacySettingService, and the other closes this form
 * through MyGameEntry.UI.
 */
using ByteDance.Union.PersonalPrivacySetting;
using Core.Base;
using DG.Tweening;
using GameFramework.UI;
using GameMain.UI;
using UnityEngine;

public class Setting : UIViewBase
{
    public override void OnInit(int serialId, string uiFormAssetName, IUIGroup uiGroup, object userData)
    {
        base.OnInit(serialId, uiFormAssetName, uiGroup, userData);
    }

    protected override void OnPageStartShow()
    {
        base.OnPageStartShow();
    }

    public void OnPrivaceUiOpen()
    {
        LGPersonalPrivacySettingService.Instance.OpenPersonalPrivacySettingsWindow();
    }

    public void OnClickCloseBtn()
    {
        MyGameEntry.UI.CloseUIForm(this);
    }
}
