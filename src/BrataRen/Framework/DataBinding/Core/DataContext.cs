/*
 * Keeps JSON-backed data trees for views. DataContext stores values under dotted paths and raises
 * ValueChanged only on real changes, and ContextManager.Inst maps names to such trees.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace BrataRen.Framework.DataBinding.Core
{
    /// <summary>
    /// A tree of values that views bind to by path ("a.b", "a.list[0].c"); ValueChanged tells when one changes.
    /// </summary>
    public class DataContext
    {
        private readonly JObject root = new JObject();

        public event Action<string, object> ValueChanged;

        public T GetValue<T>(string path)
        {
            var token = this.root.SelectToken(path);
            // A missing path gives default(T), such as null or 0.
            return token == null ? default(T) : token.ToObject<T>();
        }

        public void SetValue(string path, object value)
        {
            var names = path.Split('.');
            var parent = this.root;
            for (var i = 0; i < names.Length - 1; i++)
            {
                // Missing parents are created as objects: for "a.b.c", a and b are made before c
                // is set.
                parent = (JObject)(parent[names[i]] ?? (parent[names[i]] = new JObject()));
            }
            var token = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            // Writing an equal value, such as 5 over 5, changes nothing and raises no event.
            if (!JToken.DeepEquals(parent[names[names.Length - 1]], token))
            {
                parent[names[names.Length - 1]] = token;
                this.ValueChanged?.Invoke(path, value);
            }
        }
    }

    public class ContextManager
    {
        private readonly Dictionary<string, DataContext> contexts = new Dictionary<string, DataContext>();

        public static ContextManager Inst { get; } = new ContextManager();

        public DataContext this[string contextName]
        {
            // Unknown names throw KeyNotFoundException, so a context must be assigned before use.
            get => this.contexts[contextName];
            set => this.contexts[contextName] = value;
        }
    }
}
