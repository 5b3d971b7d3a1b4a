/*
 * Manages a row of tab buttons and marks the chosen tab. Tabs are numbered from 1: the button at
 * array position i is tab i+1, and displayGroups[i] holds that tab's optional "up" and "down"
 * objects. create puts a press handler on every button and then selects the starting tab. A press
 * finds which button was hit and goes through SetTabIndex, which shows "up" on every group, shows
 * "down" on the chosen one and passes the tab number to the callback. destroy clears the handlers
 * and drops all references.
 */
using GameMain.GameUtility;
using UnityEngine;
using System.Collections.Generic;

namespace Core.UIFramework.Utils
{
    public class TabButtonGroupController
    {
        private GameObject[] buttonGroups;
        private IntDelegate clickCallback;
        private List<Dictionary<string, GameObject>> displayGroups;
        private int index;

        public TabButtonGroupController(GameObject[] buttonGroups, int index, IntDelegate clickCallback,
            List<Dictionary<string, GameObject>> displayGroups)
        {
            this.buttonGroups = buttonGroups;
            // The value is stored unchecked. create applies it through SetTabIndex, so an
            // out-of-range start leaves the displays untouched and the callback uncalled.
            this.index = index;
            this.clickCallback = clickCallback;
            this.displayGroups = displayGroups;
        }

        public static TabButtonGroupController create(GameObject[] buttonGroups, int index, IntDelegate clickCallback,
            List<Dictionary<string, GameObject>> displayGroups)
        {
            var tmp = new TabButtonGroupController(buttonGroups, index, clickCallback, displayGroups);
            tmp.AddListener();
            tmp.SetTabIndex(index);
            return tmp;
        }

        private int GetTabIndex()
        {
            return index;
        }

        public void SetTabIndex(int index)
        {
            // Valid tab numbers run from 1 to the button count. A value of 0, which GetSelectIndex
            // returns for an unknown button, is ignored, and so is anything larger. Selecting the
            // current tab again is not skipped, so the callback fires on every accepted press.
            if (index <= 0 || buttonGroups.Length < index)
            {
                return;
            }

            this.index = index;
            // All groups are reset to the up state first, and then the chosen group, converted to
            // a 0-based position, is switched to down.
            SelectAll(false);
            Select(index - 1, true);
            if (clickCallback != null)
            {
                clickCallback(index);
            }
        }

        private void AddListener()
        {
            if (buttonGroups.Length == 0)
            {
                return;
            }


            for (var i = 0; i < buttonGroups.Length; i++)
            {
                // The handler is assigned, not added, so it replaces any onPress handler already
                // on the button. It ignores the bool argument.
                UGUIEventListener.Get(buttonGroups[i].gameObject).onPress = delegate(GameObject go, bool b)
                {
                    var tabIndex = GetSelectIndex(go);
                    SetTabIndex(tabIndex);
                };
            }
        }

        private void RemoveListener()
        {
            if (buttonGroups.Length == 0)
            {
                return;
            }

            for (var i = 0; i < buttonGroups.Length; i++)
            {
                UGUIEventListener.Get(buttonGroups[i].gameObject).onPress = null;
            }
        }

        private int GetSelectIndex(GameObject go)
        {
            if (buttonGroups.Length == 0)
            {
                return 0;
            }

            // Buttons are matched by object identity and the 1-based tab number is returned; for
            // example, the third button gives 3.
            for (var i = 0; i < buttonGroups.Length; i++)
            {
                if (buttonGroups[i].gameObject == go)
                {
                    return i + 1;
                }
            }

            return 0;
        }


        private void SelectAll(bool visible)
        {
            if (buttonGroups.Length == 0)
            {
                return;
            }

            for (var i = 0; i < displayGroups.Count; i++)
            {
                var dicObj = displayGroups[i];
                GameObject dis_down = null;
                GameObject dis_up = null;
                // A missing key leaves the out variable null, which SetDisplayVisible skips, so a
                // group may hold only one of the two objects.
                dicObj.TryGetValue("up", out dis_up);
                dicObj.TryGetValue("down", out dis_down);

                if (visible)
                {
                    SetDisplayVisible(dis_up, false);
                    SetDisplayVisible(dis_down, true);
                }
                else
                {
                    SetDisplayVisible(dis_down, false);
                    SetDisplayVisible(dis_up, true);
                }
            }
        }

        private void Select(int index, bool visible)
        {
            if (buttonGroups.Length == 0)
            {
                return;
            }

            var tmpObj = displayGroups[index];
            GameObject dis_down = null;
            GameObject dis_up = null;
            tmpObj.TryGetValue("up", out dis_up);
            tmpObj.TryGetValue("down", out dis_down);

            if (visible)
            {
                SetDisplayVisible(dis_up, false);
                SetDisplayVisible(dis_down, true);
            }
            else
            {
                SetDisplayVisible(dis_down, false);
                SetDisplayVisible(dis_up, true);
            }
        }

        private void SetDisplayVisible(GameObject obj, bool visible)
        {
            if (obj == null)
            {
                return;
            }

            obj.gameObject.SetActiveBetter(visible);
        }

        public void destroy()
        {
            RemoveListener();
            buttonGroups = null;
            clickCallback = null;
            displayGroups = null;
        }
    }
}
