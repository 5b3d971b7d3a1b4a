/*
 * Supplies empty show and hide hooks for subclasses. When a hide finishes, OnPageFinishHide closes
 * the form, but only if the UI manager still has a form with this asset name.
 */
using GameFramework;
using UnityGameFramework.Runtime;
using GameFramework.UI;
using GameMain.Managers;
using UnityEngine;
using Core.Base;

namespace GameMain.UI
{
    public class UIBase : UIForm
    {
        protected virtual void OnPageFinishShow()
        {
        }

        protected virtual void OnPageStartShow()
        {
        }

        protected virtual void OnPageFinishHide()
        {
            if (MyGameEntry.UI.HasUIForm(UIFormAssetName))
            {
                MyGameEntry.UI.CloseUIForm(this);
            }
        }

        protected virtual void OnPageStartHide()
        {
        }
    }
}
