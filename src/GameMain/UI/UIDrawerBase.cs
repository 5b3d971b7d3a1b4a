/*
 * Wraps a Doozy UIDrawer as a UI form. OnInit fetches the drawer and hooks its open and close
 * start and finish events to the UIBase page hooks, so a finished close ends in closing the form.
 * OnOpen and OnClose drive the drawer, and OnUpdate closes the form when the current touch lands
 * on the drawer's overlay while IsOverlayClose is set.
 */
using GameFramework;
using UnityGameFramework.Runtime;
using GameFramework.UI;
using GameMain.Managers;
using UnityEngine;
using Core.Base;
using Doozy.Engine.Touchy;
using Doozy.Engine.UI;

namespace GameMain.UI
{
    public class UIDrawerBase : UIBase
    {
        public bool IsOverlayClose = true;
        protected UIDrawer m_DoozyUi;

        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            // Skips the check while the drawer is closed or closing, so a touch during the close
            // animation does not close the form a second time.
            if (m_DoozyUi.Closed == false && m_DoozyUi.IsClosing == false && IsOverlayClose)
            {
                if (TouchDetector.Instance.CurrentTouchInfo.GameObject ==
                    this.m_DoozyUi.Overlay.RectTransform.gameObject)
                {
                    MyGameEntry.UI.CloseUIForm(this);
                }
            }
        }

        public override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            m_DoozyUi?.Open(false);
        }

        public override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            // On shutdown the drawer is not animated closed.
            if (!isShutdown)
            {
                m_DoozyUi?.Close(false);
            }
        }

        public override void OnInit(int serialId, string uiFormAssetName, IUIGroup uiGroup,
            object userData)
        {
            base.OnInit(serialId, uiFormAssetName, uiGroup, userData);

            m_DoozyUi = GetComponent<UIDrawer>();
            m_DoozyUi.OpenBehavior.OnFinished.Event.AddListener(OnPageFinishShow);
            m_DoozyUi.OpenBehavior.OnStart.Event.AddListener(OnPageStartShow);
            m_DoozyUi.CloseBehavior.OnFinished.Event.AddListener(OnPageFinishHide);
            m_DoozyUi.CloseBehavior.OnStart.Event.AddListener(OnPageStartHide);
        }
    }
}
