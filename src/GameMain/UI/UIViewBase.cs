/*
 * Wraps a Doozy UIView as a UI form. OnInit fetches the view, names it and links its show and hide
 * start and finish events to the UIBase hooks, so a finished hide ends in closing the form. OnOpen
 * shows the view, and OnClose hides it unless the game is shutting down.
 */
using GameFramework;
using GameFramework.UI;
using UnityGameFramework.Runtime;
using GameMain.Managers;
using UnityEngine;
using Core.Base;
using Doozy.Engine.UI;

namespace GameMain.UI
{
    public class UIViewBase : UIBase
    {
        protected UIView m_DoozyUi;

        public override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            m_DoozyUi?.Show(false);
        }

        public override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            if (!isShutdown)
            {
                m_DoozyUi?.Hide(false);
            }
        }

        public override void OnInit(int serialId, string uiFormAssetName, IUIGroup uiGroup,
            object userData)
        {
            base.OnInit(serialId, uiFormAssetName, uiGroup, userData);

            m_DoozyUi = GetComponent<UIView>();
            // The view takes the GameObject's name as its ViewName, so renaming the object changes
            // the name the view is known by.
            m_DoozyUi.ViewName = gameObject.name;

            m_DoozyUi.ShowBehavior.OnFinished.Event.AddListener(OnPageFinishShow);
            m_DoozyUi.ShowBehavior.OnStart.Event.AddListener(OnPageStartShow);
            m_DoozyUi.HideBehavior.OnFinished.Event.AddListener(OnPageFinishHide);
            m_DoozyUi.HideBehavior.OnStart.Event.AddListener(OnPageStartHide);
        }
    }
}
