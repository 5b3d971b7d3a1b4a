// Stand-in for the Unity game framework's UI (GameFramework.UI.IUIGroup and
// UnityGameFramework.Runtime UIForm, UIComponent): views load as prefabs from Resources through
// the resource manager, open under the UI component, update every frame, and close.
using System.Collections.Generic;
using GameFramework;
using GameFramework.Resource;
using GameFramework.UI;
using UnityEngine;

namespace GameFramework.UI
{
    public interface IUIGroup
    {
    }
}

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// A view's behaviour: OnInit once per instance, OnOpen on each open, OnUpdate every frame
    /// while open, OnClose on close.
    /// </summary>
    public class UIForm : MonoBehaviour
    {
        public int SerialId { get; internal set; }

        public string UIFormAssetName { get; private set; }

        public virtual void OnInit(int serialId, string uiFormAssetName, IUIGroup uiGroup, object userData)
        {
            UIFormAssetName = uiFormAssetName;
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
        }

        private IResourceManager m_ResourceManager = null;
        private LoadAssetCallbacks m_LoadAssetCallbacks = null;
        private readonly UIGroup m_Group = new UIGroup();
        private readonly List<UIForm> m_Forms = new List<UIForm>();
        private readonly Dictionary<string, List<UIForm>> m_ClosedForms = new Dictionary<string, List<UIForm>>();
        private int m_Serial = 0;

        protected override void Awake()
        {
            base.Awake();
            m_ResourceManager = GameFrameworkEntry.GetModule<IResourceManager>();
            m_LoadAssetCallbacks = new LoadAssetCallbacks(OnLoadUIFormSuccess);
        }

        private void Update()
        {
            UIForm[] forms = m_Forms.ToArray();
            for (int i = forms.Length - 1; i >= 0; i--)
            {
                if (forms[i] != null && m_Forms.Contains(forms[i]))
                {
                    forms[i].OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                }
            }
        }

        /// <summary>
        /// Opens the view whose prefab is at Resources/uiFormAssetName and returns its serial id.
        /// A closed instance of the same view is opened again (without OnInit); a new one opens
        /// once its prefab has loaded.
        /// </summary>
        public int OpenUIForm(string uiFormAssetName, bool pauseCoveredUIForm = false)
        {
            int serialId = ++m_Serial;
            if (m_ClosedForms.TryGetValue(uiFormAssetName, out List<UIForm> closed))
            {
                closed.RemoveAll(f => f == null);
                if (closed.Count > 0)
                {
                    UIForm form = closed[closed.Count - 1];
                    closed.RemoveAt(closed.Count - 1);
                    Open(form, serialId);
                    return serialId;
                }
            }

            m_ResourceManager.LoadAsset(uiFormAssetName, typeof(GameObject), m_LoadAssetCallbacks, serialId);
            return serialId;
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
            return m_Forms.Find(f => f != null && f.SerialId == serialId);
        }

        public UIForm GetUIForm(string uiFormAssetName)
        {
            return m_Forms.Find(f => f != null && f.UIFormAssetName == uiFormAssetName);
        }

        /// <summary>
        /// The form leaves the open list before its OnClose runs, then waits to be opened again.
        /// </summary>
        public void CloseUIForm(UIForm uiForm)
        {
            if (!m_Forms.Remove(uiForm))
            {
                Log.Warning("UI form is not open.");
                return;
            }

            uiForm.OnClose(false, null);
            if (!m_ClosedForms.TryGetValue(uiForm.UIFormAssetName, out List<UIForm> closed))
            {
                closed = new List<UIForm>();
                m_ClosedForms.Add(uiForm.UIFormAssetName, closed);
            }

            closed.Add(uiForm);
        }

        private void Open(UIForm form, int serialId)
        {
            form.SerialId = serialId;
            form.gameObject.SetActive(true);
            m_Forms.Add(form);
            form.OnOpen(null);
        }

        private void OnLoadUIFormSuccess(string uiFormAssetName, object uiFormAsset, float duration, object userData)
        {
            GameObject prefab = (GameObject)uiFormAsset;
            GameObject instance = Instantiate(prefab, transform);
            instance.name = prefab.name;
            instance.SetActive(true);
            UIForm form = instance.GetComponent<UIForm>();
            form.OnInit((int)userData, uiFormAssetName, m_Group, null);
            Open(form, (int)userData);
        }
    }
}
