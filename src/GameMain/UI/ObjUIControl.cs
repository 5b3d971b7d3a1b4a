/*
 * Places UI icons over world objects. AddIcon takes a pooled ObjUIDomain, or clones handObjUI
 * under this rect when the pool is empty, then shows the child that matches the hand-object type
 * and records the target transform and offset. Each OnLateUpdate projects the target position plus
 * the offset through the main camera into screen space, then into this rect's plane through the UI
 * camera, and moves the icon there. HideIcon only flags an entry, and the next OnLateUpdate
 * removes it, hides it and returns it to the pool. Init must run first, because it creates the
 * list, the pool and the camera references.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Doozy.Engine.UI;
using GameFramework;
using GameMain.GameUtility;
using GameMain.Managers;
using UnityEngine;

namespace GameMain.UI
{
    /// <summary>
    /// Obj的ui管理器
    /// </summary>
    public class ObjUIControl : MonoBehaviour
    {
        [SerializeField] private GameObject handObjUI;

        //追踪Obj对象的列表
        private List<ObjUIDomain> _wantObjs;

        private RectTransform _rect;
        private Camera _uiCamera;
        private Camera _mainCamera;

        private Queue<ObjUIDomain> _wantObjPool;
        public RectTransform RectTransform => _rect;

        public void Init()
        {
            _uiCamera = UICanvas.GetMasterCanvas().Canvas.worldCamera;
            _wantObjs = new List<ObjUIDomain>();
            _rect = GetComponent<RectTransform>();
            _wantObjPool = new Queue<ObjUIDomain>();
            _mainCamera = Camera.main;

            // The template itself is the first pooled entry, so the first AddIcon reuses it
            // instead of cloning.
            _wantObjPool.Enqueue(new ObjUIDomain(handObjUI.GetComponent<RectTransform>()));
            handObjUI.SetActiveBetter(false);
        }


        public void OnLateUpdate()
        {
            for (int i = 0; i < _wantObjs.Count; i++)
            {
                var wantObj = _wantObjs[i];
                if (wantObj.IsReadyRemove)
                {
                    _wantObjs.Remove(wantObj);
                    // Steps back after the removal so the element that shifted into slot i is not
                    // skipped.
                    i--;
                    wantObj.Clear();
                    _wantObjPool.Enqueue(wantObj);
                }
                else
                {
                    var screenPos = _mainCamera.WorldToScreenPoint(wantObj.TargetObj.position + wantObj.Offset);
                    // When the screen point does not hit the rect's plane, the icon stays where it
                    // was for this frame.
                    if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_rect, screenPos, _uiCamera,
                            out Vector3 targetPos))
                    {
                        wantObj.FollowObj.position = targetPos;
                    }
                }
            }
        }

        public void AddIcon(MyEnum.EnumHandObj handObj, Transform customer, Vector3 offset)
        {
            ObjUIDomain wantObj;
            if (_wantObjPool.Count > 0)
            {
                wantObj = _wantObjPool.Dequeue();
            }
            else
            {
                wantObj = new ObjUIDomain(Instantiate(handObjUI, _rect)
                    .GetComponent<RectTransform>());
            }

            wantObj.Init(handObj, offset, customer);
            _wantObjs.Add(wantObj);
        }

        public void HideIcon(Transform tr)
        {
            // Finds only the first entry that tracks this transform, and does nothing if there is
            // none.
            var wantObj = _wantObjs.Find(e => e.TargetObj == tr);
            if (wantObj != null)
            {
                wantObj.IsReadyRemove = true;
            }
        }


        private class ObjUIDomain
        {
            public RectTransform FollowObj;
            public Vector3 Offset;
            public Transform TargetObj;
            public bool IsReadyRemove;

            public ObjUIDomain(RectTransform followObj)
            {
                FollowObj = followObj;
            }

            public void Init(MyEnum.EnumHandObj handObjType, Vector3 offset, Transform targetObj)
            {
                IsReadyRemove = false;

                FollowObj.gameObject.SetActiveBetter(true);
                foreach (Transform tr in FollowObj)
                {
                    // Child names are compared with the lower-cased enum name, so a child must be
                    // named in lower case to ever be shown.
                    if (tr.name == handObjType.ToString().ToLower())
                    {
                        tr.gameObject.SetActiveBetter(true);
                    }
                    else
                    {
                        tr.gameObject.SetActiveBetter(false);
                    }
                }

                Offset = offset;
                TargetObj = targetObj;
            }

            public void Clear()
            {
                FollowObj.gameObject.SetActiveBetter(false);
            }
        }
    }
}
