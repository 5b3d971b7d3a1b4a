// Stand-in for the Unity game framework's UI (GameFramework.UI.IUIGroup and
// UnityGameFramework.Runtime UIForm, UIComponent): views load as prefabs from Resources through
// the resource manager, open under the UI instance root, update every frame, and close.
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Resource;
using GameFramework.UI;
using UnityEngine;

namespace GameFramework.UI
{
    public interface IUIGroup
    {
        string Name { get; }

        int Depth { get; }

        int UIFormCount { get; }
    }
}

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// A view's behaviour: OnInit once per instance, OnOpen on each open, OnUpdate every frame
    /// while open (unless covered by a form that pauses what it covers), OnClose on close.
    /// </summary>
    public class UIForm : MonoBehaviour
    {
        public int SerialId { get; internal set; }

        public string UIFormAssetName { get; private set; }

        public IUIGroup UIGroup { get; private set; }

        public bool PauseCoveredUIForm { get; internal set; }

        public string Name => gameObject.name;

        public Transform CachedTransform => transform;

        public virtual void OnInit(int serialId, string uiFormAssetName, IUIGroup uiGroup, object userData)
        {
            SerialId = serialId;
            UIFormAssetName = uiFormAssetName;
            UIGroup = uiGroup;
        }

        public virtual void OnOpen(object userData)
        {
        }

        public virtual void OnClose(bool isShutdown, object userData)
        {
        }

        public virtual void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }
    }

    [DisallowMultipleComponent]
    public sealed class UIComponent : GameFrameworkComponent
    {
        private sealed class UIGroup : IUIGroup
        {
            public readonly List<UIForm> Forms = new List<UIForm>();

            public string Name => "Default";

            public int Depth => 0;

            public int UIFormCount => Forms.Count;
        }

        private sealed class OpenUIFormInfo
        {
            public int SerialId;
            public bool PauseCoveredUIForm;
            public object UserData;
        }

        /// <summary>
        /// Parent of the view instances; a child of this component's object when not set.
        /// </summary>
        [SerializeField]
        private Transform m_InstanceRoot = null;

        private IResourceManager m_ResourceManager = null;
        private LoadAssetCallbacks m_LoadAssetCallbacks = null;
        private readonly UIGroup m_Group = new UIGroup();
        private readonly Dictionary<string, List<UIForm>> m_ClosedForms = new Dictionary<string, List<UIForm>>();
        private readonly HashSet<int> m_LoadingSerialIds = new HashSet<int>();
        private int m_Serial = 0;

        public int UIFormCount => m_Group.Forms.Count;

        protected override void Awake()
        {
            base.Awake();
            m_ResourceManager = GameFrameworkEntry.GetModule<IResourceManager>();
            m_LoadAssetCallbacks = new LoadAssetCallbacks(OnLoadUIFormSuccess, OnLoadUIFormFailure);
        }

        private void Update()
        {
            bool paused = false;
            List<UIForm> forms = new List<UIForm>(m_Group.Forms);
            for (int i = forms.Count - 1; i >= 0; i--)
            {
                UIForm form = forms[i];
                if (form == null || !m_Group.Forms.Contains(form))
                {
                    continue;
                }

                if (!paused)
                {
                    form.OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                }

                paused |= form.PauseCoveredUIForm;
            }
        }

        /// <summary>
        /// Opens the view whose prefab is at Resources/uiFormAssetName and returns its serial id.
        /// A closed instance of the same view is opened again (without OnInit); a new one opens
        /// once its prefab has loaded.
        /// </summary>
        public int OpenUIForm(string uiFormAssetName, bool pauseCoveredUIForm = false, object userData = null)
        {
            if (string.IsNullOrEmpty(uiFormAssetName))
            {
                throw new GameFrameworkException("UI form asset name is invalid.");
            }

            int serialId = ++m_Serial;
            if (m_ClosedForms.TryGetValue(uiFormAssetName, out List<UIForm> closed))
            {
                closed.RemoveAll(f => f == null);
                if (closed.Count > 0)
                {
                    UIForm form = closed[closed.Count - 1];
                    closed.RemoveAt(closed.Count - 1);
                    Open(form, serialId, pauseCoveredUIForm, userData);
                    return serialId;
                }
            }

            m_LoadingSerialIds.Add(serialId);
            m_ResourceManager.LoadAsset(uiFormAssetName, typeof(GameObject), m_LoadAssetCallbacks,
                new OpenUIFormInfo { SerialId = serialId, PauseCoveredUIForm = pauseCoveredUIForm, UserData = userData });
            return serialId;
        }

        public bool IsLoadingUIForm(int serialId)
        {
            return m_LoadingSerialIds.Contains(serialId);
        }

        public bool HasUIForm(int serialId)
        {
            return GetUIForm(serialId) != null;
        }

        public bool HasUIForm(string uiFormAssetName)
        {
            return GetUIForm(uiFormAssetName) != null;
        }

        public UIForm GetUIForm(int serialId)
        {
            return m_Group.Forms.Find(f => f != null && f.SerialId == serialId);
        }

        public UIForm GetUIForm(string uiFormAssetName)
        {
            return m_Group.Forms.Find(f => f != null && f.UIFormAssetName == uiFormAssetName);
        }

        public UIForm[] GetAllLoadedUIForms()
        {
            return m_Group.Forms.ToArray();
        }

        public void CloseUIForm(int serialId, object userData = null)
        {
            if (m_LoadingSerialIds.Remove(serialId))
            {
                return;
            }

            UIForm form = GetUIForm(serialId);
            if (form == null)
            {
                Log.Warning("Can not find UI form '{0}'.", serialId);
                return;
            }

            CloseUIForm(form, userData);
        }

        /// <summary>
        /// The form leaves the open list before its OnClose runs, then waits to be opened again.
        /// </summary>
        public void CloseUIForm(UIForm uiForm, object userData = null)
        {
            if (uiForm == null || !m_Group.Forms.Remove(uiForm))
            {
                Log.Warning("UI form is not open.");
                return;
            }

            uiForm.OnClose(false, userData);
            if (!m_ClosedForms.TryGetValue(uiForm.UIFormAssetName, out List<UIForm> closed))
            {
                closed = new List<UIForm>();
                m_ClosedForms.Add(uiForm.UIFormAssetName, closed);
            }

            closed.Add(uiForm);
        }

        private void Open(UIForm form, int serialId, bool pauseCoveredUIForm, object userData)
        {
            form.SerialId = serialId;
            form.PauseCoveredUIForm = pauseCoveredUIForm;
            if (!form.gameObject.activeSelf)
            {
                form.gameObject.SetActive(true);
            }

            m_Group.Forms.Add(form);
            form.OnOpen(userData);
        }

        private void OnLoadUIFormSuccess(string uiFormAssetName, object uiFormAsset, float duration, object userData)
        {
            OpenUIFormInfo info = (OpenUIFormInfo)userData;
            if (!m_LoadingSerialIds.Remove(info.SerialId))
            {
                // Closed while it was loading.
                return;
            }

            GameObject prefab = uiFormAsset as GameObject;
            if (prefab == null)
            {
                Log.Error("UI form asset '{0}' is not a prefab.", uiFormAssetName);
                return;
            }

            GameObject instance = Instantiate(prefab, GetInstanceRoot());
            instance.name = prefab.name;
            if (!instance.activeSelf)
            {
                instance.SetActive(true);
            }

            UIForm form = instance.GetComponent<UIForm>();
            if (form == null)
            {
                Log.Error("UI form asset '{0}' has no UIForm component.", uiFormAssetName);
                Destroy(instance);
                return;
            }

            form.OnInit(info.SerialId, uiFormAssetName, m_Group, info.UserData);
            Open(form, info.SerialId, info.PauseCoveredUIForm, info.UserData);
        }

        private void OnLoadUIFormFailure(string uiFormAssetName, LoadResourceStatus status, string errorMessage, object userData)
        {
            OpenUIFormInfo info = (OpenUIFormInfo)userData;
            m_LoadingSerialIds.Remove(info.SerialId);
            Log.Error("Open UI form failure, asset name '{0}', status '{1}', error message '{2}'.", uiFormAssetName, status, errorMessage);
        }

        private Transform GetInstanceRoot()
        {
            if (m_InstanceRoot == null)
            {
                m_InstanceRoot = new GameObject("UI Form Instances").transform;
                m_InstanceRoot.SetParent(transform);
                m_InstanceRoot.localScale = Vector3.one;
            }

            return m_InstanceRoot;
        }
    }
}
