using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.game.Utils
{
    /// <summary>
    /// Makes the items of a list, each a copy of itemTemplete under parent with a T component:
    /// Add at once, AddAsyn one every interval frames, so a long list does not stall a frame.
    /// </summary>
    public class ItemAsynCreater : MonoBehaviour
    {
        public int interval = 1;
        public GameObject parent;
        public GameObject itemTemplete;

        private readonly Queue<Action> waiting = new Queue<Action>();
        private int frames;

        public T Add<T>(Action<T, object> callback, object data) where T : Component
        {
            GameObject go = NGUITools.AddChild(parent, itemTemplete);
            go.SetActive(true);
            T item = NGUITools.AddMissingComponent<T>(go);
            callback(item, data);
            return item;
        }

        public void AddAsyn<T>(Action<T, object> callback, object data) where T : Component
        {
            waiting.Enqueue(() => Add(callback, data));
        }

        private void Update()
        {
            if (waiting.Count > 0 && ++frames % interval == 0)
            {
                waiting.Dequeue()();
            }
        }

        public void Reposition()
        {
            parent.GetComponent<UIGrid>().Reposition();
        }
    }
}
