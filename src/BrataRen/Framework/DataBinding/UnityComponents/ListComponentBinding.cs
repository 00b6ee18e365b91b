/*
 * Renders a JSON array from a named DataContext as GameObjects. On Awake, and whenever that exact
 * list path is set, CreateItems destroys the old copies and instantiates the template once per
 * entry. Each IListItem on a copy is given the path of its entry.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.DataBinding.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BrataRen.Framework.DataBinding.UnityComponents
{
    public interface IListItem
    {
        string ContextPath { get; set; }
    }

    /// <summary>
    /// Creates one copy of its item template under itself for each entry of its context list.
    /// </summary>
    public class ListComponentBinding : MonoBehaviour
    {
        public string contextName = "gamedata";
        public string listPath;
        public GameObject itemTemplate;
        private readonly List<GameObject> items = new List<GameObject>();

        public event Action OnListItemsCreatedEvent;

        private void Awake()
        {
            ContextManager.Inst[this.contextName].ValueChanged += (path, value) =>
            {
                // Only a write to the whole list path rebuilds; writes to paths inside the list do
                // not.
                if (path == this.listPath)
                {
                    this.CreateItems();
                }
            };
            this.CreateItems();
        }

        private void CreateItems()
        {
            var list = ContextManager.Inst[this.contextName].GetValue<JArray>(this.listPath);
            if (list == null)
            {
                // A missing list leaves the current items as they are.
                return;
            }
            this.items.ForEach(Destroy);
            this.items.Clear();
            for (var i = 0; i < list.Count; i++)
            {
                var item = Instantiate(this.itemTemplate);
                item.name = "item" + i;
                item.transform.SetParent(this.transform);
                item.SetActive(true);
                foreach (var listItem in item.GetComponents<IListItem>())
                {
                    // For listPath "shop.items" and i = 2, this gives "shop.items[2]", which
                    // DataContext.GetValue can read.
                    listItem.ContextPath = this.listPath + "[" + i + "]";
                }
                this.items.Add(item);
            }
            // Raised after every rebuild, including the first one in Awake.
            this.OnListItemsCreatedEvent?.Invoke();
        }
    }
}
