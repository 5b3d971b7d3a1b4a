/*
 * Tab bar that shows the content object of the tab at index and hides all others. Init wires every
 * tab button to SelectTab. SelectTab records the previous and new index, and SetTab redraws every
 * tab and reports the change through the onShow callback as (previous, current). Tabs are disabled
 * and re-enabled by their button, and disabling the current tab first moves the selection to an
 * enabled tab before it.
 */
using System;
using System.Collections.Generic;
using Doozy.Engine.UI;
using GameMain.GameUtility;
using UnityEngine;

namespace UIFramework.Widgets {
    public class TabViewWidget : MonoBehaviour {
        [Serializable]
        public struct TabStruct {
            public UIButton button;
            public GameObject onGroup;
            public GameObject offGroup;
            public GameObject go;
        }

        public List<TabStruct> tabs;

        [HideInInspector]
        public int index;

        [HideInInspector]
        public int preIdx;

        /// <summary>
        /// Indices of disabled tabs; created by Init, so disabling or enabling only works after
        /// Init.
        /// </summary>
        private List<int> _disabelButtonIdxs;
        private Action<int, int> _onShow;

        /// <summary>
        /// With isCheck false the tab is redrawn and onShow fires even when idx is already
        /// selected.
        /// </summary>
        public void SelectTab(int idx, bool isCheck = true)
        {
            if (isCheck && index == idx) return;
            preIdx = index;
            index = idx;
            SetTab();
        }

        private void DisableButton(int idx)
        {
            // Walks back from the current tab, wrapping from 0 to the last tab, to the first tab
            // that isn't disabled. With 4 tabs, tab 1 current and tab 0 disabled, disabling tab 1
            // checks tab 0, wraps to tab 3 and selects it. If the walk returns to idx, every other
            // tab is disabled: it logs, and idx stays selected.
            if (index == idx) {
                var tmpIdx = idx;
                tmpIdx--;
                if (tmpIdx == -1) {
                    tmpIdx = tabs.Count - 1;
                }
                while (_disabelButtonIdxs.Contains(tmpIdx)) {
                    tmpIdx--;
                    if (tmpIdx == -1) {
                        tmpIdx = tabs.Count - 1;
                    }
                    if (tmpIdx == idx) {
                        Debug.LogError("Tabview所有按钮都被禁用了");
                        break;
                    }
                }
                // preIdx is the disabled tab, so onShow reports the move away from it.
                preIdx = idx;
                index = tmpIdx;
            }
            _disabelButtonIdxs.Add(idx);
            SetTab();
        }

        public void DisableButton(UIButton btn)
        {
            // Tabs are matched by the reference of their button.
            var idx = tabs.FindIndex(e => e.button == btn);
            DisableButton(idx);
        }

        private void EnableButton(int idx)
        {
            // Selection is unchanged; the tab only becomes clickable again.
            _disabelButtonIdxs.Remove(idx);
            SetTab();
        }
        public void EnableButton(UIButton btn)
        {
            var idx = tabs.FindIndex(e => e.button == btn);
            EnableButton(idx);
        }

        public void Init(Action<int, int> onShow)
        {
            for (var i = 0; i < tabs.Count; i++) {
                var tab = tabs[i];
                // Copied per iteration so that each listener selects its own tab.
                var idx = i;
                tab.button.OnClick.OnTrigger.Event.AddListener(() => {
                    SelectTab(idx);
                });
            }

            _disabelButtonIdxs = new List<int>();
            _onShow = onShow;
            // The reset draw shows the initial tab without calling onShow.
            SetTab(true);
        }

        private void SetTab(bool isReset = false)
        {
            foreach (var tab in tabs) {
                tab.go.SetActiveBetter(false);
            }

            for (var i = 0; i < tabs.Count; i++) {
                var tab = tabs[i];
                // The selected tab's button is disabled, and so are those of disabled tabs; only
                // the remaining tabs get enabled buttons. onShow fires once per non-reset redraw.
                if (i == index) {
                    tab.button.DisableButton();
                    tab.go.SetActiveBetter(true);
                    if(tab.onGroup) tab.onGroup.SetActiveBetter(true);
                    if(tab.offGroup) tab.offGroup.SetActiveBetter(false);
                    if (!isReset) {
                        _onShow?.Invoke(preIdx, index);
                    }
                }
                else if (_disabelButtonIdxs.Contains(i)) {
                    if(tab.onGroup) tab.onGroup.SetActiveBetter(false);
                    if(tab.offGroup) tab.offGroup.SetActiveBetter(true);
                    tab.button.DisableButton();
                }
                else {
                    if(tab.onGroup) tab.onGroup.SetActiveBetter(false);
                    if(tab.offGroup) tab.offGroup.SetActiveBetter(true);
                    tab.button.EnableButton();
                }
            }
        }
    }
}
