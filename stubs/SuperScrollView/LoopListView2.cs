// Stands in for the SuperScrollView looping list: a view with no viewport, so every index
// 0..count-1 is shown. Items come from the caller's callback, which takes them from
// NewListViewItem; templates are the list view's direct children named like the prefab.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SuperScrollView
{
    public class LoopListView2 : MonoBehaviour
    {
        /// <summary>Parent of the shown items; a child "Content" is made when unset.</summary>
        public Transform Content;

        private Func<LoopListView2, int, LoopListViewItem2> _onGetItemByIndex;
        private readonly List<LoopListViewItem2> _shownItems = new List<LoopListViewItem2>();
        private readonly List<LoopListViewItem2> _recycledItems = new List<LoopListViewItem2>();

        public int ItemTotalCount { get; private set; }
        public int MovedToItemIndex { get; private set; } = -1;

        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex)
        {
            _onGetItemByIndex = onGetItemByIndex;
            ItemTotalCount = itemTotalCount;
            RefreshAllShownItem();
        }

        /// <summary>Changes the item count and asks for the items again; with no viewport there is no position to reset.</summary>
        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            ItemTotalCount = itemCount;
            RefreshAllShownItem();
        }

        /// <summary>
        /// Recycles every shown item and asks the callback again for each index; a null answer
        /// leaves that index empty until the next frame asks again.
        /// </summary>
        public void RefreshAllShownItem()
        {
            foreach (var item in _shownItems)
            {
                if (item != null)
                {
                    item.gameObject.SetActive(false);
                    _recycledItems.Add(item);
                }
            }
            _shownItems.Clear();
            for (int i = 0; i < ItemTotalCount; i++)
            {
                var item = _onGetItemByIndex(this, i);
                if (item != null)
                {
                    item.ItemIndex = i;
                }
                _shownItems.Add(item);
            }
        }

        /// <summary>Each frame the list asks again for the indices still empty, as it fills its viewport.</summary>
        private void Update()
        {
            for (int i = 0; i < _shownItems.Count; i++)
            {
                if (_shownItems[i] == null && (_shownItems[i] = _onGetItemByIndex(this, i)) != null)
                {
                    _shownItems[i].ItemIndex = i;
                }
            }
        }

        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            var item = _recycledItems.Find(recycled => recycled != null && recycled.ItemPrefabName == itemPrefabName);
            if (item != null)
            {
                _recycledItems.Remove(item);
                item.gameObject.SetActive(true);
                return item;
            }
            if (Content == null)
            {
                Content = new GameObject("Content").transform;
                Content.SetParent(transform, false);
            }
            var template = transform.Find(itemPrefabName);
            GameObject obj;
            if (template != null && template.GetComponent<LoopListViewItem2>() != null)
            {
                template.gameObject.SetActive(false);
                obj = Instantiate(template.gameObject, Content);
                obj.SetActive(true);
            }
            else
            {
                obj = new GameObject(itemPrefabName);
                obj.transform.SetParent(Content, false);
                obj.AddComponent<LoopListViewItem2>();
            }
            obj.name = itemPrefabName;
            item = obj.GetComponent<LoopListViewItem2>();
            item.ItemPrefabName = itemPrefabName;
            return item;
        }

        public LoopListViewItem2 GetShownItemByItemIndex(int itemIndex)
        {
            return itemIndex >= 0 && itemIndex < _shownItems.Count ? _shownItems[itemIndex] : null;
        }

        /// <summary>No viewport to scroll: the index is recorded.</summary>
        public void MovePanelToItemIndex(int itemIndex, float offset)
        {
            MovedToItemIndex = itemIndex;
        }
    }

    public class LoopListViewItem2 : MonoBehaviour
    {
        public int ItemIndex { get; set; } = -1;
        public string ItemPrefabName { get; set; }
    }
}
