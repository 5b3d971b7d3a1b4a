/*
 * Pooled wrapper that keeps a UI element positioned over a world object. Each update projects
 * TargetObj plus Offset to screen space with the main camera, then onto the in-game canvas plane
 * through the UI camera. OnInit must run first to cache both cameras and the canvas, and releasing
 * the pool object destroys its GameObject.
 */
using GameFramework.ObjectPool;
using UnityEngine;
using Doozy.Engine.UI;
using GameMain.Entities.InGameUI;
using GameMain.Managers;

namespace GameMain.Entities.InGameUI
{
    public class InGameUIObjectBase : ObjectBase
    {
        public Vector3 Offset;
        public Transform TargetObj;
        protected Transform Tr => _tr;
        private Camera _uiCamera;
        private Camera _mainCamera;
        private Transform _tr;
        private RectTransform _canvasRect;
        protected internal virtual void OnInit(object userData) 
        {
            _uiCamera = UICanvas.GetMasterCanvas().Canvas.worldCamera;
            _mainCamera = Camera.main;
            _tr = (Transform) Target;
            _canvasRect = SystemManager.GetSystem<EffectSystem>().GetInGameUICanvasRect();
        }

        protected internal virtual void OnShow(object userData)
        {
        }
        protected internal virtual void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            var pos = _mainCamera.WorldToScreenPoint(TargetObj.position + Offset);
            //带RectTransform组件的物体不能使用 .position
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_canvasRect, pos, _uiCamera, out var targetPos))
            {
                // The element moves only when the screen point maps onto the canvas plane;
                // otherwise it keeps its last position.
                Tr.position = targetPos;
            }
        }

        protected override void Release(bool isShutdown)
        {
            Object.Destroy(((Transform) Target).gameObject);
        }
    }

}
